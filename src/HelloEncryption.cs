using System;
using System.Text;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Parameters;

/// <summary>
/// Rijndael in CBC mode with PKCS7 padding; the block is as long as the IV (32 bytes is allowed
/// here, unlike .NET's own classes). Key and IV are UTF-8 text, cipher text is Base64.
/// </summary>
public class HelloEncryption
{
	private byte[] _key;
	private byte[] _iv;

	public HelloEncryption(string pKey, string pIv)
	{
		_key = Encoding.UTF8.GetBytes(pKey);
		_iv = Encoding.UTF8.GetBytes(pIv);
	}

	public string Encrypt(string pText)
	{
		return Convert.ToBase64String(Run(true, Encoding.UTF8.GetBytes(pText)));
	}

	public string Decrypt(string pCipherText)
	{
		return Encoding.UTF8.GetString(Run(false, Convert.FromBase64String(pCipherText)));
	}

	private byte[] Run(bool pEncrypt, byte[] pInput)
	{
		PaddedBufferedBlockCipher cipher = new PaddedBufferedBlockCipher(
			new CbcBlockCipher(new RijndaelEngine(_iv.Length * 8)), new Pkcs7Padding());
		cipher.Init(pEncrypt, new ParametersWithIV(new KeyParameter(_key), _iv));
		return cipher.DoFinal(pInput);
	}
}
