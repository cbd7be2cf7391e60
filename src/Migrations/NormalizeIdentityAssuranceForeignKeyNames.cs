/*
 * Renames six foreign keys in the identity schema from an upper-case "FK_" prefix to a lower-case
 * "fk_" prefix without changing what they constrain. Up drops each old constraint and then
 * re-creates it under the new name, with the same dependent table, column, principal table,
 * principal column and delete action. Down does the same in the other direction. Every constraint
 * is dropped before any is added, so during the migration these tables briefly have no foreign
 * keys, and no column pair ever carries two constraints at once. The two methods must stay mirror
 * images so that applying and then rolling back leaves the original definitions in place.
 */
#pragma warning disable CS1591

using Core.Persistence;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Core.Persistence.Migrations
{
    /// <summary>
    /// Renames the identity and MFA child foreign keys to lower-case names.
    /// </summary>
    [DbContext(typeof(CoreDbContext))]
    [Migration("20260811212138_NormalizeIdentityAssuranceForeignKeyNames")]
    public partial class NormalizeIdentityAssuranceForeignKeyNames : Migration
    {
        /// <summary>
        /// Runs the rename forward: all six drops come first, then all six adds, each add
        /// reproducing the definition of the constraint dropped under the old name.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Names are matched exactly, so the "FK_" spelling here must agree with the name the
            // constraint currently has in the database, or the drop fails.
            migrationBuilder.DropForeignKey(
                name: "FK_multi_factor_challenges_multi_factor_methods_method_uid",
                table: "multi_factor_challenges",
                schema: "identity");

            migrationBuilder.DropForeignKey(
                name: "FK_multi_factor_challenges_users_user_uid",
                table: "multi_factor_challenges",
                schema: "identity");

            migrationBuilder.DropForeignKey(
                name: "FK_multi_factor_methods_users_user_uid",
                table: "multi_factor_methods",
                schema: "identity");

            migrationBuilder.DropForeignKey(
                name: "FK_passkey_ceremonies_users_user_uid",
                table: "passkey_ceremonies",
                schema: "identity");

            migrationBuilder.DropForeignKey(
                name: "FK_passkeys_users_user_uid",
                table: "passkeys",
                schema: "identity");

            migrationBuilder.DropForeignKey(
                name: "FK_recovery_codes_users_user_uid",
                table: "recovery_codes",
                schema: "identity");

            // SetNull means deleting a multi-factor method keeps its challenges but clears their
            // method_uid, so that column has to accept null; changing this to Cascade would delete
            // the challenges instead.
            migrationBuilder.AddForeignKey(
                name: "fk_multi_factor_challenges_multi_factor_methods_method_uid",
                table: "multi_factor_challenges",
                column: "method_uid",
                schema: "identity",
                principalSchema: "identity",
                principalTable: "multi_factor_methods",
                principalColumn: "method_uid",
                onDelete: ReferentialAction.SetNull);

            // Deleting a user removes their challenges through this constraint; challenges also
            // depend on methods, which the next constraint removes along with the user.
            migrationBuilder.AddForeignKey(
                name: "fk_multi_factor_challenges_users_user_uid",
                table: "multi_factor_challenges",
                column: "user_uid",
                schema: "identity",
                principalSchema: "identity",
                principalTable: "users",
                principalColumn: "user_uid",
                onDelete: ReferentialAction.Cascade);

            // Cascade here ties each multi-factor method's lifetime to its user row; the remaining
            // user-owned tables below follow the same rule.
            migrationBuilder.AddForeignKey(
                name: "fk_multi_factor_methods_users_user_uid",
                table: "multi_factor_methods",
                column: "user_uid",
                schema: "identity",
                principalSchema: "identity",
                principalTable: "users",
                principalColumn: "user_uid",
                onDelete: ReferentialAction.Cascade);

            // Uses the same user_uid-to-users cascade as the other user-owned tables; only the
            // constraint name differs from the definition dropped above.
            migrationBuilder.AddForeignKey(
                name: "fk_passkey_ceremonies_users_user_uid",
                table: "passkey_ceremonies",
                column: "user_uid",
                schema: "identity",
                principalSchema: "identity",
                principalTable: "users",
                principalColumn: "user_uid",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "fk_passkeys_users_user_uid",
                table: "passkeys",
                column: "user_uid",
                schema: "identity",
                principalSchema: "identity",
                principalTable: "users",
                principalColumn: "user_uid",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "fk_recovery_codes_users_user_uid",
                table: "recovery_codes",
                column: "user_uid",
                schema: "identity",
                principalSchema: "identity",
                principalTable: "users",
                principalColumn: "user_uid",
                onDelete: ReferentialAction.Cascade);
        }

        /// <summary>
        /// Rolls back Up by dropping the lower-case constraints and restoring the upper-case names.
        /// Any change to a column, principal or delete action in Up must be repeated here, or a
        /// rollback will leave different behaviour than before.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Drops use the "fk_" names created by Up, so this succeeds only on a database where
            // Up has run.
            migrationBuilder.DropForeignKey(
                name: "fk_multi_factor_challenges_multi_factor_methods_method_uid",
                table: "multi_factor_challenges",
                schema: "identity");

            migrationBuilder.DropForeignKey(
                name: "fk_multi_factor_challenges_users_user_uid",
                table: "multi_factor_challenges",
                schema: "identity");

            migrationBuilder.DropForeignKey(
                name: "fk_multi_factor_methods_users_user_uid",
                table: "multi_factor_methods",
                schema: "identity");

            migrationBuilder.DropForeignKey(
                name: "fk_passkey_ceremonies_users_user_uid",
                table: "passkey_ceremonies",
                schema: "identity");

            migrationBuilder.DropForeignKey(
                name: "fk_passkeys_users_user_uid",
                table: "passkeys",
                schema: "identity");

            migrationBuilder.DropForeignKey(
                name: "fk_recovery_codes_users_user_uid",
                table: "recovery_codes",
                schema: "identity");

            // Restores SetNull exactly as it was before Up, so challenges still outlive deletion
            // of their method after a rollback.
            migrationBuilder.AddForeignKey(
                name: "FK_multi_factor_challenges_multi_factor_methods_method_uid",
                table: "multi_factor_challenges",
                column: "method_uid",
                schema: "identity",
                principalSchema: "identity",
                principalTable: "multi_factor_methods",
                principalColumn: "method_uid",
                onDelete: ReferentialAction.SetNull);

            // Each user-owned table returns to cascading on user deletion, matching the
            // definitions that Up replaced.
            migrationBuilder.AddForeignKey(
                name: "FK_multi_factor_challenges_users_user_uid",
                table: "multi_factor_challenges",
                column: "user_uid",
                schema: "identity",
                principalSchema: "identity",
                principalTable: "users",
                principalColumn: "user_uid",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_multi_factor_methods_users_user_uid",
                table: "multi_factor_methods",
                column: "user_uid",
                schema: "identity",
                principalSchema: "identity",
                principalTable: "users",
                principalColumn: "user_uid",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_passkey_ceremonies_users_user_uid",
                table: "passkey_ceremonies",
                column: "user_uid",
                schema: "identity",
                principalSchema: "identity",
                principalTable: "users",
                principalColumn: "user_uid",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_passkeys_users_user_uid",
                table: "passkeys",
                column: "user_uid",
                schema: "identity",
                principalSchema: "identity",
                principalTable: "users",
                principalColumn: "user_uid",
                onDelete: ReferentialAction.Cascade);

            // This is the last restore; once it runs, all six constraints exist again under their
            // upper-case names.
            migrationBuilder.AddForeignKey(
                name: "FK_recovery_codes_users_user_uid",
                table: "recovery_codes",
                column: "user_uid",
                schema: "identity",
                principalSchema: "identity",
                principalTable: "users",
                principalColumn: "user_uid",
                onDelete: ReferentialAction.Cascade);
        }
    }
}
