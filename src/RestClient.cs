/*
 * Builds shared-access-signature URLs for Azure Storage, one for a blob and one for creating a
 * file-share directory. Both join the signed fields with newlines into a string-to-sign, sign it
 * with HMAC-SHA256 under a Base64 account key, and append the escaped signature and fields as
 * query parameters. The storage service rebuilds the same string from the request, so field order
 * and values must match exactly or it rejects the link.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Globalization;

public class RestClient
{
    private const string _BLOB_BASE = "blob.core.windows.net";
    private const string _FILE_BASE = "file.core.windows.net";

    public static string GetBlobSasUri(
        string key,
        string storageAccountName,
        string signedPermissions,
        string signedStart,
        string signedExpiry,
        string resource,
        string signedResource = "b",
        string signedIdentifier = "",
        string signedIP = "",
        string signedProtocol = "",
        string signedVersion = "2015-04-05",
        string rscc = "",
        string rscd = "",
        string rsce = "",
        string rscl = "",
        string rsct = "",
        string keyValue = "")
    {
        // Plain concatenation means resource must begin with a slash. For example, account "acct"
        // and resource "/c/a.png" give "/blob/acct/c/a.png" here and host
        // "acct.blob.core.windows.net" below.
        string canonicalizedResource = "/blob/" + storageAccountName + resource;
        string accountName = storageAccountName + "." + _BLOB_BASE;

        // Thirteen fields go in a fixed order, and empty ones are kept so their newlines still
        // count; InvariantCulture keeps the formatting independent of the device culture.
        string stringForSignature = string.Format(CultureInfo.InvariantCulture, "{0}\n{1}\n{2}\n{3}\n{4}\n{5}\n{6}\n{7}\n{8}\n{9}\n{10}\n{11}\n{12}", signedPermissions,
                                    signedStart,
                                    signedExpiry,
                                    canonicalizedResource,
                                    signedIdentifier,
                                    signedIP,
                                    signedProtocol,
                                    signedVersion,
                                    rscc,
                                    rscd,
                                    rsce,
                                    rscl,
                                    rsct);

        // The signature uses keyValue, or key when keyValue is left empty; either holds the Base64 account key.
        string signature = HMACSHA256(string.IsNullOrEmpty(keyValue) ? key : keyValue, stringForSignature);

        // Base64 signatures contain plus, slash and equals signs, so every value is escaped before
        // it goes into the query.
        string sasUri = "https://" + accountName + resource +
            "?sv=" + Uri.EscapeDataString(signedVersion) +
            "&sr=" + Uri.EscapeDataString(signedResource) +
            "&sig=" + Uri.EscapeDataString(signature) +
            "&st=" + Uri.EscapeDataString(signedStart) +
            "&se=" + Uri.EscapeDataString(signedExpiry) +
            "&sp=" + Uri.EscapeDataString(signedPermissions) +
            OptionalFieldsQuery(signedIdentifier, signedIP, signedProtocol, rscc, rscd, rsce, rscl, rsct);
        return sasUri;
    }


    public static string GetFolderCreateSasUri(
        string key,
        string storageAccountName,
        string signedPermissions,
        string signedStart,
        string signedExpiry,
        string resource,
        string signedResource = "f",
        string signedIdentifier = "",
        string signedIP = "",
        string signedProtocol = "",
        string signedVersion = "2015-04-05",
        string rscc = "",
        string rscd = "",
        string rsce = "",
        string rscl = "",
        string rsct = "",
        string keyValue = "")
    {
        // Same scheme under the file service: the canonical resource starts with /file/ and the
        // host uses the file endpoint.
        string canonicalizedResource = "/file/" + storageAccountName + resource;
        string accountName = storageAccountName + "." + _FILE_BASE;

        string stringForSignature = string.Format(CultureInfo.InvariantCulture, "{0}\n{1}\n{2}\n{3}\n{4}\n{5}\n{6}\n{7}\n{8}\n{9}\n{10}\n{11}\n{12}", signedPermissions,
                                    signedStart,
                                    signedExpiry,
                                    canonicalizedResource,
                                    signedIdentifier,
                                    signedIP,
                                    signedProtocol,
                                    signedVersion,
                                    rscc,
                                    rscd,
                                    rsce,
                                    rscl,
                                    rsct);

        string signature = HMACSHA256(string.IsNullOrEmpty(keyValue) ? key : keyValue, stringForSignature);

        // restype=directory makes the request address a directory. It is sent in the query but is
        // not part of the signed string.
        string sasUri = "https://" + accountName + resource +
            "?restype=directory&sv=" + Uri.EscapeDataString(signedVersion) +
            "&sr=" + Uri.EscapeDataString(signedResource) +
            "&sig=" + Uri.EscapeDataString(signature) +
            "&st=" + Uri.EscapeDataString(signedStart) +
            "&se=" + Uri.EscapeDataString(signedExpiry) +
            "&sp=" + Uri.EscapeDataString(signedPermissions) +
            OptionalFieldsQuery(signedIdentifier, signedIP, signedProtocol, rscc, rscd, rsce, rscl, rsct);
        return sasUri;
    }

    // The optional signed fields that are set: a field that is signed must also stand in the query.
    private static string OptionalFieldsQuery(string signedIdentifier, string signedIP, string signedProtocol,
                                              string rscc, string rscd, string rsce, string rscl, string rsct)
    {
        string Field(string name, string value) => string.IsNullOrEmpty(value) ? "" : "&" + name + "=" + Uri.EscapeDataString(value);

        return Field("si", signedIdentifier) + Field("sip", signedIP) + Field("spr", signedProtocol) + Field("rscc", rscc) +
            Field("rscd", rscd) + Field("rsce", rsce) + Field("rscl", rscl) + Field("rsct", rsct);
    }

    public static string HMACSHA256(string secretKey, string secretValue)
    {
        // The key is Base64-decoded first, so invalid Base64 throws FormatException before any
        // hashing.
        using (var hash = new HMACSHA256(Convert.FromBase64String(secretKey)))
        {
            hash.Initialize();
            // The value is hashed as UTF-8, and the 32-byte digest is returned as Base64.
            return Convert.ToBase64String(hash.ComputeHash(Encoding.UTF8.GetBytes(secretValue)));
        }
    }
}
