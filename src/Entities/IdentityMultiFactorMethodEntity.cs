/*
 * Multi-factor method of a user; deleting it clears MethodUid on its challenges, and
 * ConcurrencyToken refuses stale saves.
 */
namespace Core.Persistence.Entities;

public class IdentityMultiFactorMethodEntity
{
    public Guid MethodUid { get; set; }
    public Guid UserUid { get; set; }
    public string MethodKind { get; set; } = "";
    public bool IsEnabled { get; set; }
    public bool IsVerified { get; set; }
    public Guid ConcurrencyToken { get; set; }
}
