using UnityEngine;

using System.IO;
using System.Text;
using System.Security.Cryptography;

/// <summary>
/// Reversible string cipher keyed by AManager.CRYPTO_KEY and CRYPTO_IV. Encode and Decode must read
/// the same pair, or a round trip comes back empty.
/// </summary>
public class AES
{
	public static string Encode(string strCryptoText)
	{
		//암호화 할 텍스트 길이 0이면 공백 반환
		if (string.IsNullOrEmpty(strCryptoText) || string.IsNullOrEmpty(strCryptoText))
			return string.Empty;	

		string strEncText;
		try
		{
			//암호화 할 텍스트 바이트배열로 변환
			byte[] bytCrypto = Encoding.UTF8.GetBytes(strCryptoText);

			using (RijndaelManaged AES = new RijndaelManaged())
			{
				//암호화 모드 : CBC 모드
				AES.Mode = CipherMode.CBC;
				//초기화 벡터, 암호화 키 세팅
				AES.IV = System.Convert.FromBase64String(AManager.CRYPTO_IV);
				AES.Key = System.Convert.FromBase64String(AManager.CRYPTO_KEY);

				// Padding stays at the PKCS7 default, so 5 UTF-8 bytes become one 16-byte block
				// (24 Base64 chars) and 16 bytes become 32 (44 chars).
				ICryptoTransform Encryptor = AES.CreateEncryptor(AES.Key, AES.IV);
				using (MemoryStream msEnc = new MemoryStream())
				{
					using (CryptoStream csEnc = new CryptoStream(msEnc, Encryptor, CryptoStreamMode.Write))
					{
						// FlushFinalBlock must run before ToArray, or the padded last block is
						// missing from msEnc.
						csEnc.Write(bytCrypto, 0, bytCrypto.Length);
						//스트림 목적지로 데이터 전송
						csEnc.FlushFinalBlock();

						//암호화 결과 바이트 배열로 반환
						byte[] bytEnc = msEnc.ToArray();
						//Base64 인코딩하여 문자열로 변환
						strEncText = System.Convert.ToBase64String(bytEnc);
					}
				}
			}
		}
		catch
		{
			// Any failure, including a key or IV of invalid length, shows up only as an empty
			// string.
			strEncText = string.Empty;
		}
		return strEncText;
	}

	public static string Decode(string strCryptoText)
	{
		if (string.IsNullOrEmpty(strCryptoText) || string.IsNullOrEmpty(strCryptoText))
			return string.Empty;	

		string strDecText;
		try
		{
			//암호화 된 텍스트 바이트 배열로 변환
			byte[] bytEncText = System.Convert.FromBase64String(strCryptoText);

			using (RijndaelManaged AES = new RijndaelManaged())
			{
				//암호화 모드 : CBC 모드
				AES.Mode = CipherMode.CBC;
				//초기화 벡터, 암호화 키 설정
				AES.IV = System.Convert.FromBase64String(AManager.CRYPTO_IV);;
				AES.Key = System.Convert.FromBase64String(AManager.CRYPTO_KEY);;

				ICryptoTransform Decryptor = AES.CreateDecryptor(AES.Key, AES.IV);
				using (MemoryStream msEnc = new MemoryStream(bytEncText))
				{
					using (CryptoStream csEnc = new CryptoStream(msEnc, Decryptor, CryptoStreamMode.Read))
					{
						//바이트로 반환을 위해 암호화된 길이로 바이트배열 생성
						byte[] bytDec = new byte[bytEncText.Length];
						// Plaintext is never longer than its padded ciphertext, so a buffer of
						// that length is enough.
						int nLen = csEnc.Read(bytDec, 0, bytDec.Length);
						//스트링으로 변환하여 반환
						strDecText = Encoding.UTF8.GetString(bytDec, 0, nLen);
					}
				}
			}
		}
		catch
		{
			// Bad Base64, a wrong key or broken padding all end here, so this result looks the
			// same as an empty input.
			strDecText = string.Empty;
		}
		return strDecText;
	}

}
