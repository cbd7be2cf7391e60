/*
 * Recovery code of a user, kept as a hash that is unique per user only and guarded by
 * ConcurrencyToken.
 */
namespace Core.Persistence.Entities.Identity;

public class IdentityRecoveryCodeEntity
{
    public Guid RecoveryCodeUid { get; set; }
    public Guid UserUid { get; set; }
    public string CodeHash { get; set; } = "";
    public DateTime? UsedAtUtc { get; set; }
    public DateTime? RevokedAtUtc { get; set; }
    public Guid ConcurrencyToken { get; set; }
}
