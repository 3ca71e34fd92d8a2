// Stand-in for Unity IAP receipt validation (UnityEngine.Purchasing.Security): a real check. A Google
// Play receipt passes only with a valid RSA (SHA1withRSA) signature of its purchase data under the
// Google public key and a matching package name; Apple receipts cannot be verified here. Anything that
// does not pass is refused with IAPSecurityException. The tangles (obfuscated keys generated into a
// project) hold no key here, so every receipt is refused.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine.Purchasing.Security
{
	public interface IPurchaseReceipt
	{
	}

	public class IAPSecurityException : Exception
	{
		public IAPSecurityException(string message) : base(message)
		{
		}
	}

	public class GooglePlayTangle
	{
		public static byte[] Data()
		{
			return new byte[0];
		}
	}

	public class AppleTangle
	{
		public static byte[] Data()
		{
			return new byte[0];
		}
	}

	public class CrossPlatformValidator
	{
		// A verified Google Play purchase.
		class GooglePlayReceipt : IPurchaseReceipt
		{
			internal string productID;
			internal string transactionID;
		}

		readonly byte[] _googlePublicKey;
		readonly string _appBundleId;

		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
		{
			_googlePublicKey = googlePublicKey;
			_appBundleId = appBundleId;
		}

		public IPurchaseReceipt[] Validate(string unityIAPReceipt)
		{
			try
			{
				Dictionary<string, object> receipt = MiniJsonExtensions.HashtableFromJson(unityIAPReceipt);
				if (receipt == null)
					throw new IAPSecurityException("Receipt is not JSON");
				string store = receipt.ContainsKey("Store") ? receipt["Store"] as string : null;
				if (store != GooglePlay.Name)
					throw new IAPSecurityException("Cannot verify receipts of store " + store);
				return new IPurchaseReceipt[] { ValidateGooglePlay(receipt["Payload"] as string) };
			}
			catch (IAPSecurityException)
			{
				throw;
			}
			catch (Exception e)
			{
				throw new IAPSecurityException("Receipt could not be verified: " + e.Message);
			}
		}

		GooglePlayReceipt ValidateGooglePlay(string payload)
		{
			Dictionary<string, object> fields = MiniJsonExtensions.HashtableFromJson(payload);
			string json = fields["json"] as string;
			byte[] signature = Convert.FromBase64String(fields["signature"] as string);

			if (_googlePublicKey == null || _googlePublicKey.Length == 0)
				throw new IAPSecurityException("No Google Play public key");
			using (RSA rsa = RSA.Create())
			{
				rsa.ImportSubjectPublicKeyInfo(_googlePublicKey, out _);
				if (!rsa.VerifyData(Encoding.UTF8.GetBytes(json), signature, HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1))
					throw new IAPSecurityException("Invalid signature");
			}

			Dictionary<string, object> purchase = MiniJsonExtensions.HashtableFromJson(json);
			if (purchase["packageName"] as string != _appBundleId)
				throw new IAPSecurityException("Receipt is for another application");
			return new GooglePlayReceipt { productID = purchase["productId"] as string, transactionID = purchase["orderId"] as string };
		}
	}
}
