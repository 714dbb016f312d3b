using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Encrypts the password kept in PlayerPrefs with the platform's DES, as Base64 text. Text that
/// does not decrypt gives an empty password.
/// </summary>
public static class DES
{
    private static readonly byte[] Key = Encoding.ASCII.GetBytes("T3Client");
    private static readonly byte[] IV = Encoding.ASCII.GetBytes("PlayPref");

    public static string EncryptDES(string text)
    {
        using (System.Security.Cryptography.DES des = System.Security.Cryptography.DES.Create())
        {
            byte[] plain = Encoding.UTF8.GetBytes(text ?? string.Empty);
            return Convert.ToBase64String(des.CreateEncryptor(Key, IV).TransformFinalBlock(plain, 0, plain.Length));
        }
    }

    public static string DecryptDES(string text)
    {
        try
        {
            using (System.Security.Cryptography.DES des = System.Security.Cryptography.DES.Create())
            {
                byte[] cipher = Convert.FromBase64String(text ?? string.Empty);
                return Encoding.UTF8.GetString(des.CreateDecryptor(Key, IV).TransformFinalBlock(cipher, 0, cipher.Length));
            }
        }
        catch (Exception)
        {
            return string.Empty;
        }
    }
}
