/*
 * Permission row keyed by its PermissionKey string, as Find looks it up.
 */
namespace Core.Persistence.Entities.Identity;

public class CoreIdentityPermissionEntity
{
    public string PermissionKey { get; set; } = "";
}
