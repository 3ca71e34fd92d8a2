using System;
using System.Xml.Serialization;
using Amazon.Runtime;
using Amazon.Runtime.Internal.Util;
using Amazon.Util;
using Amazon.Util.Internal;
using Amazon.Runtime.Internal;
using Amazon.Runtime.Internal.Auth;
using Amazon.Runtime.Internal.Transform;
using ThirdParty.RestSharp;
using Amazon;
using Amazon.MissingTypes;


namespace Amazon.MobileAnalytics 
{
	#region IAmazonMobileAnalytics interface

	/// <summary>
	/// Interface for accessing MobileAnalytics
	///
	/// Amazon Mobile Analytics is a service for collecting, visualizing, 
	/// and understanding app usage data at scale.
	/// </summary>	
    public partial interface IAmazonMobileAnalytics : IDisposable
    {


        #region PutEvents


        /// <summary>
        /// Initiates the asynchronous execution of PutEvents operation.
        /// </summary>
        /// <param name="request">Container for the necessary parameters to execute the PutEvents operation on AmazonMobileAnalyticsClient.</param>
        /// <param name="callback">An Action delegate that is invoked when the operation completes.</param>
        /// <param name="options">A user-defined state object that is passed to the callback procedure. Retrieve this object from within the callback
        ///          procedure using the AsyncResult.AsyncState property.</param>
        void PutEventsAsync(Amazon.MobileAnalytics.Model.PutEventsRequest request, AmazonServiceCallback<Amazon.MobileAnalytics.Model.PutEventsRequest, Amazon.MobileAnalytics.Model.PutEventsResponse> callback, AsyncOptions options = null);

        #endregion

    }
	#endregion
}
