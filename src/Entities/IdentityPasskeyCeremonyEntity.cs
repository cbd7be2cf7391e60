/*
 * Passkey ceremony of a user with its purpose, relying party and expiry, deleted along with the
 * user.
 */
namespace Core.Persistence.Entities;

public class IdentityPasskeyCeremonyEntity
{
    public Guid CeremonyUid { get; set; }
    public Guid UserUid { get; set; }
    public string Purpose { get; set; } = "";
    public string RelyingPartyId { get; set; } = "";
    public DateTime ExpiresAtUtc { get; set; }
}
