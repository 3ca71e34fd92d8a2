using Amazon.MobileAnalytics.MobileAnalyticsManager.Internal;

namespace Amazon.MobileAnalytics.MobileAnalyticsManager
{
    /// <summary>
    /// This interface provides the contract to be implemented to convert Event representation of this Sdk to
    /// Mobile Analytics Service represented by Amazon.MobileAnalytics.Model.Event.
    /// </summary>
    public interface IEventConverter
    {
        /// <summary>
        /// Converts from Event representation of this Sdk into a Mobile Analytics Service based 
        /// representation i.e Amazon.MobileAnalytics.Model.Event. A valid Session object needs to be provided
        /// while calling this method because some fields of Event comes from Session.
        /// </summary>
        /// <param name="session">Valid Session object</param>
        /// <returns>Amazon.MobileAnalytics.Model.Event converted from this Sdk representation</returns>
        Amazon.MobileAnalytics.Model.Event ConvertToMobileAnalyticsModelEvent(Session session);
    }
}
