/*
 * On Start, logs a fixed string, its encryption and its decryption with HelloEncryption, using the
 * key and IV fields, as a round-trip check.
 */
using UnityEngine;

public class HelloEncryptionTest : MonoBehaviour {
	private string key = "KEY_PLACEHOLDER_0123456789abcdef"; //16, 32, 64 bytes
	private string iv = "IV_PLACEHOLDER_00123456789abcdef"; //16, 32, 64 bytes

	// Use this for initialization
	void Start () 
	{
		HelloEncryption enc = new HelloEncryption(key, iv);
		string originalString = "originalstring";
		string encrypted = enc.Encrypt(originalString);
		string decrepted = enc.Decrypt(encrypted);
		Debug.Log(originalString);
		Debug.Log(encrypted);
		Debug.Log(decrepted);
	}	
}
