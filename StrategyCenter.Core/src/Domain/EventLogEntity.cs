/*
 * Builds immutable audit records of application events, and Create is the only way to make one
 * because the constructor is private and every property has a private setter. Create stamps each
 * record with a fresh Guid-based id from EventLogId.New and the current time from
 * DateTimeWrapper.Now, then trims the free-text fields before storing them.
 */
using SeldeVia.SharedKernel;
using StrategyCenter.Core.Domain.Common;
using StrategyCenter.Core.Domain.Enumerations;

namespace StrategyCenter.Core.Domain {
    /// <summary>
    /// Entity&lt;EventLogId&gt; supplies the identity, and no member here changes a record after
    /// Create returns.
    /// </summary>
    public sealed class EventLogEntity : Entity<EventLogId> {
        private EventLogEntity(EventLogId id,
                               DateTime datetime,
                               UserAccount userAccount,
                               IpAddress ipAddress,
                               EventLevel eventLevel,
                               EventName eventName,
                               RequestId requestId,
                               string source,
                               string data,
                               string description)
            : base(id) {
            Datetime = datetime;
            UserAccount = userAccount;
            IpAddress = ipAddress;
            EventLevel = eventLevel;
            EventName = eventName;
            RequestId = requestId;
            Source = source;
            Data = data;
            Description = description;
        }

        public DateTime Datetime { get; private set; }
        public UserAccount UserAccount { get; private set; }
        public IpAddress IpAddress { get; private set; }
        public EventLevel EventLevel { get; private set; }
        public EventName EventName { get; private set; }
        public RequestId RequestId { get; private set; }
        public string Source { get; private set; }
        public string Data { get; private set; } = string.Empty;
        public string Description { get; private set; } = string.Empty;

        public static EventLogEntity Create(UserAccount userAccount,
                                            IpAddress ipAddress,
                                            EventLevel eventLevel,
                                            EventName eventName,
                                            RequestId requestId,
                                            string source,
                                            string data = "",
                                            string description = "") {
            // Data is cut to its first 300 characters and description to its first 500, so a
            // 450-character data string keeps characters 0 to 299 and shorter text passes through
            // unchanged. Both are read through .Length, so passing null for either throws instead
            // of falling back to the empty default.
            return new EventLogEntity(EventLogId.New(),
                                      DateTimeWrapper.Now,
                                      userAccount,
                                      ipAddress,
                                      eventLevel,
                                      eventName,
                                      requestId,
                                      source,
                                      data.Length > 300 ? data.Substring(0, 300) : data,
                                      description.Length > 500 ? description.Substring(0, 500) : description);
        }
    }
}
