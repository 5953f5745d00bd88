/*
 * Encrypts and decrypts byte buffers with DES, using an 8-byte key that GetKey derives once from
 * ENCRYPT_KEY and caches in m_RealKey. DesEncrypt returns Base64 text as UTF-8 bytes, and
 * DesDecrypt expects that same form, so the output of one is the input of the other. Both use the
 * key as the IV as well, and both log and return null when the cipher step throws.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using ClientCore;

namespace ClientCore
{
public class EncryptUtil
{
    static int REAL_KEY_SIZE = 8;
	static int SWITCH_KEY = 20160830;
    static string ENCRYPT_KEY = "ENCRYPT_KEY_PLACEHOLDER";

    static byte[] m_RealKey;

	public static MemoryStream DesDecrypt(MemoryStream buffer)
	{
		return buffer;
	}

	public static MemoryStream DesDecrypt(byte[] inputBytes)
	{
		byte[] key = GetKey();

		// The input is UTF-8 text holding Base64. This decode runs outside the try, so malformed
		// text raises a FormatException to the caller instead of being logged.
		byte[] inputBuffer = Convert.FromBase64String(System.Text.Encoding.UTF8.GetString(inputBytes));

		try
		{
			DESCryptoServiceProvider des = new DESCryptoServiceProvider();
			MemoryStream mStream = new MemoryStream();

			CryptoStream cStream = new CryptoStream(mStream, des.CreateDecryptor(key, key), CryptoStreamMode.Write);
			cStream.Write(inputBuffer, 0, inputBuffer.Length);
			cStream.FlushFinalBlock();

			// The stream comes back with Position at its end after the writes, so callers must
			// rewind it before reading the plaintext.
			return mStream;
		}
		catch (Exception ex)
		{
            ToolsFunctions.LogError("DesDecrypt Error:" + ex.Message);
			return null;
		}
	}

    // 使用DesCryptoProvider进行加密
	public static MemoryStream DesEncrypt(byte[] inputByteArray)
    {
        byte[] key = GetKey();
		
        try
        {
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            MemoryStream mStream = new MemoryStream();

			CryptoStream cStream = new CryptoStream(mStream, des.CreateEncryptor(key, key), CryptoStreamMode.Write);
            cStream.Write(inputByteArray, 0, inputByteArray.Length);
            cStream.FlushFinalBlock();

			// GetBuffer can be longer than the data written, so only the first Length bytes are
			// encoded; the returned stream starts at Position 0.
			var str = Convert.ToBase64String(mStream.GetBuffer(), 0, (int)mStream.Length);
			return new MemoryStream(Encoding.UTF8.GetBytes(str));
        }
        catch (Exception ex)
        {
            ToolsFunctions.LogError("DesEncrypt Error:" + ex.Message);
            return null;
        }
    }

    public static byte[] GetKey()
    {
        if (m_RealKey == null)
        {
            // 自定义加密规则
            byte[] buffer = UTF8Encoding.UTF8.GetBytes(ENCRYPT_KEY);
            byte switchKey = (byte)(SWITCH_KEY % 256);       //转成小于等于 255 的数整数，且小到大循环
            if (switchKey == (byte)0)
                switchKey = (byte)10;

            for (int i = 0; i < buffer.Length; i++)
            {
                // The byte cast wraps, so 250 plus a shift of 10 gives 4. A result of 0 becomes
                // 10, so no key byte is zero.
                buffer[i] = (byte)(buffer[i] + switchKey);
                if (buffer[i] == (byte)0)
                    buffer[i] = (byte)10;
            }

            // 8 字节的密码
            m_RealKey = new byte[REAL_KEY_SIZE];
            // Only the first 8 shifted bytes form the key, so ENCRYPT_KEY must encode to at least
            // 8 bytes or Array.Copy throws.
            Array.Copy(buffer, m_RealKey, m_RealKey.Length);
        }

        return m_RealKey;
    }
	/// <summary>
	/// 初始化PC密钥
	/// </summary>

	public static void InitKey()
	{
		if(m_RealKey == null)
			m_RealKey = EncryptUtil.GetKey();
	}
}
}
