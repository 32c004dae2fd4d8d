/*
 * Round-trips a file and a license text through EnDeCrypt with one password and vector, printing
 * each decryption for comparison with its input.
 */
using System;
using System.IO;

namespace Encrypter_Trial_
{
    class Program
    {
        //사용법: <입력 파일> <출력 파일> <비밀번호> <벡터> <라이센스 텍스트>
        static void Main(string[] args)
        {
            EnDeCrypt crypt = new EnDeCrypt();
            crypt.Encrypt(args[0], args[1], args[2], args[3]);
            Console.WriteLine(crypt.KeyDecrypt(File.ReadAllBytes(args[1]), args[2], args[3]));
            string licenseKey = crypt.SVEncrypt(args[4], args[2], args[3]);
            Console.WriteLine(licenseKey);
            // The key is Base64, so it is decoded before KeyDecrypt.
            Console.WriteLine(crypt.KeyDecrypt(Convert.FromBase64String(licenseKey), args[2], args[3]));
        }
    }
}
