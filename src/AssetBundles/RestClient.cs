namespace AssetBundles
{
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class RestClient
{
    private const string _FILE_BASE = "blob.core.windows.net";

    public static string GetBlobSasUri(
		string key,							// Shared key value
		string storageAccountName, 			//Name of the storage account.
		string signedPermissions, 			//The permissions for the shared access signature.
		string signedStart, 				//The time at which the shared access signature becomes valid, in UTC, in the format: yyyy-MM-ddTHH:mm:ssZ.
		string signedExpiry, 				//The time at which the shared access signature becomes invalid, in UTC, in the format: yyyy-MM-ddTHH:mm:ssZ.
		string resource, 					//The resource for the shared access signature, and can be either b for Blob
		string signedResource = "b", 		//The resource for the shared access signature, and can be either b for Blob or c for Container.
		string signedIdentifier = "", 		//A unique value up to 64 characters in length that correlates to an access policy specified for the container.
		string signedIP = "",				//The IP address or range of IP addresses from which to accept requests.
											//When specifying a range of IP addresses, note that the range is inclusive.
		string signedProtocol = "",			//The protocol permitted for a request made with the SAS. Possible values are both HTTPS and HTTP (https,http), or HTTPS only (https).
		string signedVersion = "2015-04-05",//Version of Storage Service being used. Defaults to 2015-04-05.
		string rscc = "",					//Cache-Control header for resource.
		string rscd = "",					//Content-Disposition header for resource.
		string rsce = "",					//Content-Encoding header for resource.
		string rscl = "",					//Content-Language header for resource.
		string rsct = "",					//Content-Type header for resource.					
		byte[] keyValue = null) 			
	{
        //  Generate data string
        string canonicalizedResource = "/blob/" + storageAccountName + resource; 
        var domain = storageAccountName + "." + _FILE_BASE;

        //  Generate string to Sign
        var stringToSign = string.Format(
            CultureInfo.InvariantCulture,
            "{0}\n{1}\n{2}\n{3}\n{4}\n{5}\n{6}\n{7}\n{8}\n{9}\n{10}\n{11}\n{12}",
            signedPermissions,		//The permissions for the shared access signature.
            signedStart,			//The time at which the shared access signature becomes valid, in UTC, in the format: yyyy-MM-ddTHH:mm:ssZ.
            signedExpiry,			//The time at which the shared access signature becomes invalid, in UTC, in the format: yyyy-MM-ddTHH:mm:ssZ.
            canonicalizedResource,	//The canonical resource string
            signedIdentifier,		//A unique value up to 64 characters in length that correlates to an access policy specified for the container.
            signedIP,				//The IP address or range of IP addresses from which to accept requests.
            signedProtocol,			//The protocol permitted for a request made with the SAS. Possible values are both HTTPS and HTTP (https,http), or HTTPS only (https).
            signedVersion,			//Version of Storage Service being used. Defaults to 2015-04-05.

            rscc,					//Cache-Control header for resource.

            rscd,					//Content-Disposition header for resource.
            rsce,					//Content-Encoding header for resource.
            rscl,					//Content-Language header for resource.
            rsct);					//Content-Type header for resource.

        string signature = string.Empty;
        using (var hasher = new HMACSHA256(keyValue ?? Convert.FromBase64String(key)))
        {
            byte[] dataToHash = Encoding.UTF8.GetBytes(stringToSign);
            signature = Convert.ToBase64String(hasher.ComputeHash(dataToHash));
        }

        string accessToken = "https://" + domain + resource + "?"
                            + "sv=" + Uri.EscapeDataString(signedVersion)               //sv Signed version
                            + "&sr=" + Uri.EscapeDataString(signedResource)             //sr Signed resource
                            + "&sig=" + Uri.EscapeDataString(signature)                 //sig Signature
                            + "&st=" + Uri.EscapeDataString(signedStart)                //st Signed start
                            + "&se=" + Uri.EscapeDataString(signedExpiry)               //se Signed expiry
                            + "&sp=" + Uri.EscapeDataString(signedPermissions)          //sp Signed permissions
                            + (string.IsNullOrEmpty(signedIdentifier) ? "" : "&si=" + Uri.EscapeDataString(signedIdentifier))   //si Signed identifier
                            + (string.IsNullOrEmpty(signedIP) ? "" : "&sip=" + Uri.EscapeDataString(signedIP))                  //sip Signed IP
                            + (string.IsNullOrEmpty(signedProtocol) ? "" : "&spr=" + Uri.EscapeDataString(signedProtocol))      //spr Signed protocol
                            + (string.IsNullOrEmpty(rscc) ? "" : "&rscc=" + Uri.EscapeDataString(rscc))                         //rscc Cache-Control
                            + (string.IsNullOrEmpty(rscd) ? "" : "&rscd=" + Uri.EscapeDataString(rscd))                         //rscd Content-Disposition
                            + (string.IsNullOrEmpty(rsce) ? "" : "&rsce=" + Uri.EscapeDataString(rsce))                         //rsce Content-Encoding
                            + (string.IsNullOrEmpty(rscl) ? "" : "&rscl=" + Uri.EscapeDataString(rscl))                         //rscl Content-Language
                            + (string.IsNullOrEmpty(rsct) ? "" : "&rsct=" + Uri.EscapeDataString(rsct));                        //rsct Content-Type

        return accessToken;
    }

    public static event Action<string> EventBytesUploaded;
}

}
