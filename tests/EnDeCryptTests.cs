/*
 * xUnit tests for EnDeCrypt: a license key and an encrypted file must each decrypt back to their
 * text, and keys must differ by password and vector.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using Xunit;

namespace Encrypter_Trial_
{
    public class EnDeCryptTests
    {
        /// <summary>
        /// xUnit builds a new test-class instance per test, so each test gets its own EnDeCrypt.
        /// </summary>
        EnDeCrypt crypt = new EnDeCrypt();

        [Fact]
        public void LicenseKeyDecryptsToLicenseText()
        {
            string key = crypt.SVEncrypt("user=kim;expires=2027-01-01", "pw", "vec");
            Assert.Equal("user=kim;expires=2027-01-01", crypt.KeyDecrypt(Convert.FromBase64String(key), "pw", "vec"));
        }

        [Fact]
        public void EncryptedFileDecryptsToFileText()
        {
            string plain = Path.GetTempFileName(), saved = Path.GetTempFileName();
            File.WriteAllText(plain, "파일 내용 file text");
            crypt.Encrypt(plain, saved, "pw", "vec");
            byte[] written = File.ReadAllBytes(saved);
            // Guards against Encrypt copying the plaintext unchanged, which would still pass the
            // round-trip check.
            Assert.NotEqual(File.ReadAllBytes(plain), written);
            Assert.Equal("파일 내용 file text", crypt.KeyDecrypt(written, "pw", "vec"));
        }

        [Fact]
        public void KeyDependsOnPasswordAndVector()
        {
            string key = crypt.SVEncrypt("license", "pw", "vec");
            Assert.NotEqual(key, crypt.SVEncrypt("license", "other", "vec"));
            Assert.NotEqual(key, crypt.SVEncrypt("license", "pw", "other"));
            // A wrong password must make decryption throw rather than return other text.
            Assert.Throws<CryptographicException>(() => crypt.KeyDecrypt(Convert.FromBase64String(key), "wrong", "vec"));
        }
    }
}
