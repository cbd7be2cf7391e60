/*
 * Links a user to an external provider account; ProviderName is unique per user, and saving
 * assigns a version 7 UserAuthProviderUid.
 */
namespace Core.Persistence.Entities.Users;

public class UserAuthProviderEntity
{
    public Guid UserAuthProviderUid { get; set; }
    public Guid UserUid { get; set; }
    public string ProviderName { get; set; } = "";
    public string ProviderUserId { get; set; } = "";
    public string ProviderEmail { get; set; } = "";
    public string ProviderPayloadJson { get; set; } = "";
}
