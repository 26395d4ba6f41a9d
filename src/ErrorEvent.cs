/*
 * Defines the data for two kinds of analytics events. ErrorEvent records one failed action with
 * its ErrorEventType, an optional service and two optional codes. FunnelEvent records one overlay
 * step: four fields are fixed when it is built, and a result and a source can be filled in later.
 * ToCustomParams flattens a step into CustomParams keyed Place, Action, Trigger and Registered,
 * and adds Result and Source only when they are present.
 */
namespace BackOfficeSDK
{
    internal enum ErrorEventType
    {
        InitRequired,
        NetworkError,
        ServerError,
        Canceled,
        SocialSdkError,
        InternalSdkError
    }

    /// <summary>
    /// One failed action for analytics; zero codes and a null service are left out of the event.
    /// </summary>
    internal class ErrorEvent
    {
        public string action;
        public string serviceType;
        public ErrorEventType errorType;
        public int internalServerErrorCode;
        public long thirdPartySdkErrorCode;

        /// <summary>
        /// Both codes default to 0, the value treated as no code, so a caller without a server or
        /// third-party code passes only the first three arguments.
        /// </summary>
        public static ErrorEvent CreateErrorEvent(string action, ErrorEventType errorType, string serviceType,
            int internalServerErrorCode = 0, long thirdPartySdkErrorCode = 0)
        {
            return new ErrorEvent
            {
                action = action,
                serviceType = serviceType,
                errorType = errorType,
                internalServerErrorCode = internalServerErrorCode,
                thirdPartySdkErrorCode = thirdPartySdkErrorCode
            };
        }
    }

    /// <summary>
    /// One step of the player's way through the overlay; result and source only when set.
    /// </summary>
    internal class FunnelEvent
    {
        public readonly string place;
        public readonly string action;
        public readonly string triggerId;
        public readonly bool isRegistered;
        public bool? result;
        public string triggerSource;

        public FunnelEvent(string place, string action, string triggerId, bool isRegistered)
        {
            this.place = place;
            this.action = action;
            this.triggerId = triggerId;
            this.isRegistered = isRegistered;
        }

        /// <summary>
        /// Booleans are stored as ints, so isRegistered true becomes Registered=1 and false becomes
        /// Registered=0.
        /// </summary>
        public CustomParams ToCustomParams()
        {
            CustomParams customParams = new CustomParams();
            customParams.PutString("Place", place);
            customParams.PutString("Action", action);
            customParams.PutString("Trigger", triggerId);
            customParams.PutInt("Registered", isRegistered ? 1 : 0);
            // A result left null adds no Result key at all; it is not written as 0, so a missing
            // result can be told apart from a false one.
            if (result.HasValue)
            {
                customParams.PutInt("Result", result.Value ? 1 : 0);
            }
            // Only null is skipped here, so an empty string is still written as Source.
            if (triggerSource != null)
            {
                customParams.PutString("Source", triggerSource);
            }
            return customParams;
        }
    }
}
