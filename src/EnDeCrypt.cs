/*
 * Encrypts files and strings with AES-256 in CBC mode with PKCS7 padding, and decrypts byte arrays
 * back to text. Each operation passes two strings through GenerateKey and GenerateVector, which
 * turn them into PBKDF2 byte generators, and takes a 32-byte key from the first and a 16-byte IV
 * from the second. Both derivations are deterministic, so the same two strings always rebuild the
 * same key and IV. That is why KeyDecrypt can reverse SVEncrypt output once its Base64 is decoded
 * to bytes. File output holds only raw ciphertext, with no header.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace Encrypter_Trial_
{
    class EnDeCrypt
    {
        public void Encrypt(string inputFile, string saveFilePath, string pd, string vr)
        {
            //설정
            RijndaelManaged aes_2 = new RijndaelManaged();
            Rfc2898DeriveBytes keystr = GenerateKey(pd);
            Rfc2898DeriveBytes vectorstr = GenerateVector(vr);
            /// <summary>
            /// CBC : 보안상 이유, 고성능
            /// ECB : 병렬 작업, 고성능
            /// CFB : 블록 사이즈가 1비트, 스트리밍 암호
            /// </summary>
            aes_2.BlockSize = 128;
            aes_2.KeySize = 256;
            aes_2.Mode = CipherMode.CBC;
            aes_2.Padding = PaddingMode.PKCS7;
            // 256 / 8 gives 32 key bytes and 128 / 8 gives 16 IV bytes. Each is the first output
            // of its own generator, so the key and IV stay the same for the same strings.
            aes_2.Key = keystr.GetBytes(aes_2.KeySize / 8);
            aes_2.IV = vectorstr.GetBytes(aes_2.BlockSize / 8);

            //암호화
            ICryptoTransform encrypt = aes_2.CreateEncryptor(aes_2.Key, aes_2.IV);
            using (FileStream saveFile = new FileStream(saveFilePath, FileMode.Create))
            using (CryptoStream cs = new CryptoStream(saveFile, encrypt, CryptoStreamMode.Write))
            using (FileStream inputFiles = new FileStream(inputFile, FileMode.Open))
            {
                int data;
                // ReadByte returns 0 to 255, or -1 at end of file, so the byte cast never loses
                // data. Bytes pass through one at a time.
                while ((data = inputFiles.ReadByte()) != -1)
                {
                    cs.WriteByte((byte)data);
                }
                //닫기
                inputFiles.Close();
                // Closing the CryptoStream writes the last PKCS7-padded block before the file
                // closes. Even an empty input file produces one 16-byte block.
                cs.Close();
                saveFile.Close();
            }
        }

        public string SVEncrypt(string licenseText, string pwd, string vc)
        {
            using (var aes_2 = new RijndaelManaged())
            {
                var keystr = GenerateKey(pwd);
                var vectorstr = GenerateVector(vc);
                aes_2.BlockSize = 128;
                aes_2.KeySize = 256;
                aes_2.Mode = CipherMode.CBC;
                aes_2.Padding = PaddingMode.PKCS7;
                aes_2.Key = keystr.GetBytes(aes_2.KeySize / 8);
                aes_2.IV = vectorstr.GetBytes(aes_2.BlockSize / 8);
                var encrypt = aes_2.CreateEncryptor(aes_2.Key, aes_2.IV);
                byte[] encrypted;
                using (MemoryStream mso = new MemoryStream())
                {
                    // The CryptoStream is disposed before ToArray, so the final padded block is
                    // already in the memory stream.
                    using (CryptoStream cs = new CryptoStream(mso, encrypt, CryptoStreamMode.Write))
                    {
                        //바이트 배열에 변환한 라이센스 텍스트 내용 저장
                        byte[] licenseData = System.Text.Encoding.UTF8.GetBytes(licenseText);
                        //변환한 라이센스 텍스트 내용 쓰기
                        cs.Write(licenseData, 0, licenseData.Length);
                    }
                    //암호화된 바이트 배열 저장
                    encrypted = mso.ToArray();
                }
                //암호화된 바이트 배열을 문자열로 변환하여 반환
                return Convert.ToBase64String(encrypted);
            }
        }

        public string KeyDecrypt(byte[] cipherText, string pd, string vr)
        {
            Rfc2898DeriveBytes keystr = GenerateKey(pd), vectorstr = GenerateVector(vr);

            var aes_2 = new RijndaelManaged()
            {
                KeySize = 256,
                BlockSize = 128,
                Key = keystr.GetBytes(32),
                IV = vectorstr.GetBytes(16),
                Padding = PaddingMode.PKCS7,
                Mode = CipherMode.CBC
            };
            //복호화
            using (aes_2)
            using (MemoryStream ms = new MemoryStream(cipherText))
            using (CryptoStream cs = new CryptoStream(ms, aes_2.CreateDecryptor(), CryptoStreamMode.Read))
            using (StreamReader reader = new StreamReader(cs))
            {
                // StreamReader decodes as UTF-8 by default, which matches SVEncrypt. A wrong key
                // or IV usually fails the padding check and throws CryptographicException.
                string plainText = reader.ReadToEnd();
                //닫기
                reader.Close();
                cs.Close();
                ms.Close();
                aes_2.Dispose();

                return plainText;
            }
        }

        private Rfc2898DeriveBytes GenerateVector(string vcstr)
        {
            byte[] vectorbytes = System.Text.Encoding.UTF8.GetBytes(vcstr);
            byte[] salty = SHA512.Create().ComputeHash(vectorbytes);
            // The generator keeps state, so a second GetBytes call would continue the byte stream
            // rather than repeat the first bytes.
            return new Rfc2898DeriveBytes(vectorbytes, salty, 1);
        }

        private Rfc2898DeriveBytes GenerateKey(string pdstr)
        {
            byte[] pwd = System.Text.Encoding.UTF8.GetBytes(pdstr);
            // The salt is the SHA-512 hash of the string's own UTF-8 bytes, and only one iteration
            // is used. The derived bytes therefore depend only on the string.
            byte[] salty = SHA512.Create().ComputeHash(pwd);
            return new Rfc2898DeriveBytes(pwd, salty, 1);
        }
    }
}
