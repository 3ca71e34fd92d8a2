// Stand-in for the AWS SDK for Unity core (Amazon, Amazon.Runtime, Amazon.CognitoIdentity): the
// request/response/callback types that src/Amazon's SDK fragments name, and the credentials and
// region a MobileAnalyticsManager is created with. No AWS service is called: nothing here reaches a
// network.
namespace Amazon
{
	public class RegionEndpoint
	{
		public static readonly RegionEndpoint USEast1 = new RegionEndpoint("us-east-1");

		RegionEndpoint(string systemName)
		{
			SystemName = systemName;
		}

		internal string SystemName { get; private set; }
	}
}

namespace Amazon.Runtime
{
	public abstract class AWSCredentials
	{
	}

	public abstract class AmazonWebServiceRequest
	{
	}

	public class AmazonWebServiceResponse
	{
	}

	// The outcome of an asynchronous service call, handed to its AmazonServiceCallback.
	public class AmazonServiceResult<TRequest, TResponse>
		where TRequest : AmazonWebServiceRequest
		where TResponse : AmazonWebServiceResponse
	{
	}

	public delegate void AmazonServiceCallback<TRequest, TResponse>(AmazonServiceResult<TRequest, TResponse> responseObject)
		where TRequest : AmazonWebServiceRequest
		where TResponse : AmazonWebServiceResponse;

	// Options of an asynchronous service call.
	public class AsyncOptions
	{
	}
}

namespace Amazon.CognitoIdentity
{
	// Credentials of a Cognito identity pool (unauthenticated identity); kept, never exchanged.
	public class CognitoAWSCredentials : Amazon.Runtime.AWSCredentials
	{
		public CognitoAWSCredentials(string identityPoolId, RegionEndpoint region)
		{
			IdentityPoolId = identityPoolId;
		}

		internal string IdentityPoolId { get; private set; }
	}

	// The outcome of a Cognito Identity call, handed to an AmazonCognitoIdentityCallback (declared in src).
	public class AmazonCognitoIdentityResult<TResponse>
	{
	}
}

namespace Amazon.MobileAnalytics.Model
{
	// The service's form of an event (see IEventConverter in src).
	public class Event
	{
	}

	public class PutEventsRequest : Amazon.Runtime.AmazonWebServiceRequest
	{
	}

	public class PutEventsResponse : Amazon.Runtime.AmazonWebServiceResponse
	{
	}
}
