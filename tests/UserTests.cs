/*
 * Checks the user-side tables on a migrated database. Preferences are keyed by the user's id, and
 * provider links are unique per user and provider with version 7 ids. Roles and permissions are
 * found by their string keys, with the role's JSON permissions read back as stored.
 */
using Core.Persistence.Entities.Identity;
using Core.Persistence.Entities.Users;

namespace Core.Persistence.Tests;

public class UserTests : DatabaseTest
{
    public UserTests() => Migrate();

    /// <summary>
    /// Every field except the user and the provider name is fixed, so two links differ only in
    /// those two.
    /// </summary>
    static UserAuthProviderEntity Link(Guid userUid, string providerName) => new()
    {
        UserUid = userUid,
        ProviderName = providerName,
        ProviderUserId = "external-42",
        ProviderEmail = "user@example.test",
        ProviderPayloadJson = """{"sub": "external-42"}""",
    };

    [Fact]
    public void StoresPreferencesKeyedByTheUsersId()
    {
        var user = AddUser();
        Save(new UserPreferenceEntity { UserUid = user });

        using var db = NewContext();
        // Find with the user's id works only because UserUid is the preference's key.
        Assert.NotNull(db.Find<UserPreferenceEntity>(user));
    }

    [Fact]
    public void StoresAuthProvidersOnceEachPerUser()
    {
        var user = AddUser();
        var otherUser = AddUser();
        // github is linked to two users, and one user has two providers; all three saves are
        // accepted.
        Save(Link(user, "github"), Link(user, "google"), Link(otherUser, "github"));

        using (var db = NewContext())
        {
            var link = db.Set<UserAuthProviderEntity>().Single(x => x.UserUid == user && x.ProviderName == "github");
            // Version 7 shows that the link's id was generated on save.
            Assert.Equal(7, link.UserAuthProviderUid.Version);
            Assert.Equal(("""{"sub": "external-42"}""", "user@example.test"), (link.ProviderPayloadJson, link.ProviderEmail));
        }

        // Repeating the same user and provider fails, while the other user's github link above did
        // not.
        AssertUniqueViolation(() => Save(Link(user, "github")));
    }

    [Fact]
    public void StoresRolesWithJsonPermissionsAndPermissions()
    {
        // Roles and permissions need no user, so none is added first.
        Save(
            new CoreIdentityRoleEntity { RoleKey = "admin", PermissionsJson = """["users.read", "users.write"]""" },
            new CoreIdentityPermissionEntity { PermissionKey = "users.read" });

        using var db = NewContext();
        // The JSON text comes back as the same string.
        Assert.Equal("""["users.read", "users.write"]""", db.Find<CoreIdentityRoleEntity>("admin")!.PermissionsJson);
        Assert.NotNull(db.Find<CoreIdentityPermissionEntity>("users.read"));
    }
}
