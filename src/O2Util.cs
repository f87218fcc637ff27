/*
 * Groups static helpers for encryption, for decoding NUL-padded byte strings and for marshalling
 * structs to and from raw bytes. Encrypt and Decrypt pair up over one static DES key and carry the
 * ciphertext as Base64 text. RijndaelEncrypt and RijndaelDecrypt pair up over a caller-supplied
 * password. ByteToStruct and StructToByte mirror each other.
 */
using UnityEngine;
using System.IO;
using System.Runtime.InteropServices; 
using System.Security.Cryptography;
using System;
using System.Text;

// 암호화 및 바이트 배열 조작 함수 
public class O2Util : object
{
	public static string Encrypt(string p_data)
	{
		DESCryptoServiceProvider dCrypt = new DESCryptoServiceProvider();
		// The same eight bytes serve as both key and IV, so equal plaintexts always give equal
		// Base64 output.
		dCrypt.Key = byKey;
		dCrypt.IV = byKey;
		
		MemoryStream Mstream = new MemoryStream();
		CryptoStream Cstream = new CryptoStream(Mstream, dCrypt.CreateEncryptor(), CryptoStreamMode.Write);
		
		byte[] toEncrypt = System.Text.Encoding.UTF8.GetBytes(p_data.ToCharArray());
		
		Cstream.Write(toEncrypt, 0, toEncrypt.Length);
		Cstream.FlushFinalBlock();
		
		return Convert.ToBase64String(Mstream.ToArray());
	}
	
	public static string Decrypt(string p_data)
	{
		DESCryptoServiceProvider dCrypt = new DESCryptoServiceProvider();
		dCrypt.Key = byKey;
		dCrypt.IV = byKey;
		
		MemoryStream Mstream = new MemoryStream();
		CryptoStream Cstream = new CryptoStream(Mstream, dCrypt.CreateDecryptor(), CryptoStreamMode.Write);
		
		// Input must be Base64 produced by Encrypt: other text makes FromBase64String throw, and a
		// wrong key or bad padding makes FlushFinalBlock throw.
		byte[] toEncrypt = Convert.FromBase64String(p_data);
		
		Cstream.Write(toEncrypt, 0, toEncrypt.Length);
		Cstream.FlushFinalBlock();
		
		return System.Text.Encoding.UTF8.GetString(Mstream.ToArray());
	}
	
	static byte[] byKey = System.Text.Encoding.ASCII.GetBytes( "CHANGEME" );
	
	
	
	// 언 패킹용 문자열 변경 함수..
	public static string EUCKRToUtf8(byte[] buffer)
	{
		string strTemp = System.Text.Encoding.GetEncoding(51949).GetString(buffer);
		// Everything from the first NUL onward is dropped, so a fixed-size field holding "ab"
		// followed by zero bytes returns "ab".
		int NULLCharPosition = strTemp.IndexOf('\0');
		if (NULLCharPosition < 0)
			return strTemp;
		return strTemp.Substring(0, NULLCharPosition);
	}
	
	
	// 바이트 배열을 구조체로 바꿔주는 함수
	public static T ByteToStruct<T>(byte[] buffer, ref int nOffset)
	{
		// Copies SizeOf(T) bytes starting at nOffset into unmanaged memory, marshals them into T
		// and advances nOffset by the same size. For example, two 8-byte structs read from offset
		// 0 leave nOffset at 8, then at 16.
		int size = Marshal.SizeOf(typeof(T));
		IntPtr ptr = Marshal.AllocHGlobal(size);	
		Marshal.Copy(buffer, nOffset, ptr, Marshal.SizeOf(typeof(T)));
		
		T retVal = (T)Marshal.PtrToStructure(ptr, typeof(T));

		nOffset += Marshal.SizeOf(typeof(T));
		Marshal.FreeHGlobal(ptr);
		
		return retVal;
	}
	
	// 구조체를 바이트 배열로 바꿔주는 함수
	public static byte[] StructToByte<T>(T st)
	{
		byte[] sendByte = new byte[Marshal.SizeOf(typeof(T))];

		IntPtr pointer = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(T)));

		// false is passed because the block was just allocated and holds no earlier structure to
		// release.
		Marshal.StructureToPtr(st, pointer, false);

		Marshal.Copy(pointer, sendByte, 0, Marshal.SizeOf(typeof(T)));

		Marshal.FreeHGlobal(pointer);
		
		return sendByte;
	}

	/// <summary>
	/// Rijndael Method
	/// </summary>
	/// <param name="data">Clear data NOT string</param>
	/// <param name="strPassword">Crypt key value</param>
	public static byte[] RijndaelEncrypt(byte[] data, string strPassword)
	{
		byte[] bytePass = System.Text.Encoding.ASCII.GetBytes(strPassword);
		byte[] byteIV = new byte[16];
		// The IV is the first 16 ASCII bytes of the password, and the whole byte array becomes the
		// key. The password must therefore yield at least 16 bytes and a valid Rijndael key length
		// such as 16, 24 or 32.
		Array.Copy(bytePass, byteIV, 16);

		System.Security.Cryptography.RijndaelManaged _rij = new RijndaelManaged();
		_rij.Mode = CipherMode.CBC;                     // CipherMode Setting
		_rij.Padding = PaddingMode.PKCS7;               // PaddingMode Setting

		_rij.IV = byteIV;                               // Setting IV
		_rij.Key = bytePass;                            // Setting Key

		ICryptoTransform trans = _rij.CreateEncryptor(_rij.Key, _rij.IV); // Create Encrypt Tranform

		MemoryStream decFile = new MemoryStream();
		CryptoStream decrypt = new CryptoStream(decFile, trans, CryptoStreamMode.Write);
		decrypt.Write(data, 0, data.Length);
		decrypt.FlushFinalBlock();

		return decFile.ToArray();
	}

	/// <summary>
	/// Rijndael Descrypt Method
	/// </summary>
	/// <param name="data">Crpyt data</param>
	/// <param name="strPassword">Crpyt key value</param>
	public static byte[] RijndaelDecrypt(byte[] data, string strPassword)
	{
		//Encoding Password for ByteArray.
		byte[] bytePass = System.Text.Encoding.ASCII.GetBytes(strPassword);
		byte[] byteIV = new byte[16];
		// Key and IV are derived exactly as in RijndaelEncrypt, which is what lets this method
		// reverse it.
		Array.Copy(bytePass, byteIV, 16);

		System.Security.Cryptography.RijndaelManaged _rij = new RijndaelManaged();
		_rij.Mode = CipherMode.CBC;                     // CipherMode Setting
		_rij.Padding = PaddingMode.PKCS7;               // PaddingMode Setting

		_rij.IV = byteIV;                               // Setting IV
		_rij.Key = bytePass;                            // Setting Key

		ICryptoTransform trans = _rij.CreateDecryptor(_rij.Key, _rij.IV); // Create Decrypt Tranform

		MemoryStream decFile = new MemoryStream();
		CryptoStream decrypt = new CryptoStream(decFile, trans, CryptoStreamMode.Write);
		decrypt.Write(data, 0, data.Length);
		decrypt.FlushFinalBlock();

        
		return decFile.ToArray();
	}
}
