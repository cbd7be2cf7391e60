/*
 * User row keyed by UserUid; deleting it deletes its passkeys, ceremonies, methods, challenges and
 * recovery codes.
 */
namespace Core.Persistence.Entities;

public class IdentityUserEntity
{
    public Guid UserUid { get; set; }
}
