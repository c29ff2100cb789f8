/*
 * Holds one audit record: the table and record key, when the change happened, the operation type,
 * and the old and new values as strings.
 */
namespace StrategyCenter.Core.Domain;

public class AuditLogEntity
{
    public AuditLogId Id { get; set; } = default!;
    public string TableName { get; set; } = string.Empty;
    public string RecordId { get; set; } = string.Empty;
    public DateTime Datetime { get; set; }
    public DataOperationType Action { get; set; }
    public string OldValue { get; set; } = string.Empty;
    public string NewValue { get; set; } = string.Empty;
}
