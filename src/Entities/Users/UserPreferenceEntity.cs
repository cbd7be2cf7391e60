/*
 * Preferences row whose key is the owning user's UserUid.
 */
namespace Core.Persistence.Entities.Users;

public class UserPreferenceEntity
{
    public Guid UserUid { get; set; }
}
