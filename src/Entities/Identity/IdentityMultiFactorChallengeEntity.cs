/*
 * Pending multi-factor challenge of a user: TransactionTokenHash is unique, MethodUid is cleared
 * when its method is deleted, and ConcurrencyToken refuses stale saves.
 */
namespace Core.Persistence.Entities.Identity;

public class IdentityMultiFactorChallengeEntity
{
    public Guid ChallengeUid { get; set; }
    public Guid UserUid { get; set; }
    public Guid? MethodUid { get; set; }
    public string Purpose { get; set; } = "";
    public string TransactionTokenHash { get; set; } = "";
    public DateTime ExpiresAtUtc { get; set; }
    public Guid ConcurrencyToken { get; set; }
}
