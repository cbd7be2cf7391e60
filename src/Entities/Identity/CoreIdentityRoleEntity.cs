/*
 * Role row keyed by RoleKey, holding its permissions as one JSON text.
 */
namespace Core.Persistence.Entities.Identity;

public class CoreIdentityRoleEntity
{
    public string RoleKey { get; set; } = "";
    public string PermissionsJson { get; set; } = "";
}
