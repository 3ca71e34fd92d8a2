// Stand-ins for namespaces of the AWS SDK for Unity that src/ only imports (using directives, nothing
// used from them): a namespace exists for the compiler only if it holds a type, so each gets one empty
// internal placeholder class.
namespace Amazon.Runtime.Internal.Util { internal static class NamespacePlaceholder { } }
namespace Amazon.Runtime.Internal.Auth { internal static class NamespacePlaceholder { } }
namespace Amazon.Runtime.Internal.Transform { internal static class NamespacePlaceholder { } }
namespace Amazon.Runtime.CredentialManagement { internal static class NamespacePlaceholder { } }
namespace Amazon.Util.Internal { internal static class NamespacePlaceholder { } }
namespace Amazon.CognitoIdentity.Model { internal static class NamespacePlaceholder { } }
namespace Amazon.MobileAnalytics.Authentication { internal static class NamespacePlaceholder { } }
namespace ThirdParty.RestSharp { internal static class NamespacePlaceholder { } }
