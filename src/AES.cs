using System.Security.Cryptography;
using System.IO;
public class AES {
	private static readonly byte[] SALT = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
	private static readonly string password = "PASSWORD_PLACEHOLDER";

	public AES()
	{
	}
	public static byte[] Encrypt(byte[] plain) {
		Rijndael alg = RijndaelManaged.Create(); //assigning the RijndaelManaged to an instance of Rijndael.  Rijndael has a simple factory constructor to get a RijndaelManaged object :)
		// Encrypt and Decrypt derive the key and IV the same way from the same password and salt,
		// so any change here must be made in both methods.
		Rfc2898DeriveBytes key = new Rfc2898DeriveBytes (password, SALT); 
		// Successive GetBytes calls continue one derived stream: the first 32 bytes are the key
		// and the next 16 the IV. Swapping these two calls changes both values.
		alg.Key = key.GetBytes (32); //256 bits length key pair
		alg.IV = key.GetBytes (16); //128 bits length IV
		alg.Mode = CipherMode.CBC;
		alg.Padding = PaddingMode.PKCS7;

		MemoryStream cipher = new MemoryStream ();
		CryptoStream crStream = new CryptoStream (cipher, alg.CreateEncryptor (), CryptoStreamMode.Write); //creating the CryptoStream, which is doing the trick
		crStream.Write (plain, 0, plain.Length); // write data to the CryptoStream
		// Close writes the final PKCS7-padded block. For example, 20 plain bytes give 32 cipher
		// bytes, and 16 give 32.
		crStream.Close (); //flush the CryptoStream
		return cipher.ToArray (); //transform the array into a byte array
	}
	public static byte[] Decrypt(byte[] cipher) {
		Rijndael alg = RijndaelManaged.Create (); //assigning the RijndaelManaged to an instance of Rijndael.  Rijndael has a simple factory constructor to get a RijndaelManaged object :)
		Rfc2898DeriveBytes key = new Rfc2898DeriveBytes (password, SALT);
		alg.Key = key.GetBytes (32); //256 bits length key pair
		alg.IV = key.GetBytes (16); //128 bits length IV
		alg.Mode = CipherMode.CBC;
		alg.Padding = PaddingMode.PKCS7;

		MemoryStream output = new MemoryStream ();
		CryptoStream crStream = new CryptoStream (output, alg.CreateDecryptor (), CryptoStreamMode.Write); //creating the CryptoStream, which is doing the trick
		crStream.Write (cipher, 0, cipher.Length); // write data to the CryptoStream
		// Bad padding from the wrong input or key surfaces here as a CryptographicException.
		crStream.Close (); //flush the CryptoStream
		return output.ToArray (); //transform the array into a byte array
	}
}
