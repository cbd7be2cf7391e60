using Core.Persistence;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Core.Persistence.Migrations
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20260807210644_AddIdentityPasskeysDurableSessionsAndMultiFactor")]
    public partial class AddIdentityPasskeysDurableSessionsAndMultiFactor : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.CreateTable(
                name: "multi_factor_methods",
                schema: "identity",
                columns: table => new
                {
                    method_uid = table.Column<Guid>(type: "uuid", nullable: false, defaultValueSql: "uuidv7()"),
                    user_uid = table.Column<Guid>(type: "uuid", nullable: false),
                    method_kind = table.Column<string>(type: "text", nullable: false),
                    is_enabled = table.Column<bool>(type: "boolean", nullable: false),
                    is_verified = table.Column<bool>(type: "boolean", nullable: false),
                    concurrency_token = table.Column<Guid>(type: "uuid", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_multi_factor_methods", x => x.method_uid);
                    table.ForeignKey(
                        name: "FK_multi_factor_methods_users_user_uid",
                        column: x => x.user_uid,
                        principalSchema: "identity",
                        principalTable: "users",
                        principalColumn: "user_uid",
                        onDelete: ReferentialAction.Cascade);
                });

            migrationBuilder.CreateTable(
                name: "passkey_ceremonies",
                schema: "identity",
                columns: table => new
                {
                    ceremony_uid = table.Column<Guid>(type: "uuid", nullable: false),
                    user_uid = table.Column<Guid>(type: "uuid", nullable: false),
                    purpose = table.Column<string>(type: "character varying(32)", maxLength: 32, nullable: false),
                    relying_party_id = table.Column<string>(type: "character varying(253)", maxLength: 253, nullable: false),
                    expires_at_utc = table.Column<DateTime>(type: "timestamp with time zone", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_passkey_ceremonies", x => x.ceremony_uid);
                    table.ForeignKey(
                        name: "FK_passkey_ceremonies_users_user_uid",
                        column: x => x.user_uid,
                        principalSchema: "identity",
                        principalTable: "users",
                        principalColumn: "user_uid",
                        onDelete: ReferentialAction.Cascade);
                });

            migrationBuilder.CreateTable(
                name: "passkeys",
                schema: "identity",
                columns: table => new
                {
                    passkey_uid = table.Column<Guid>(type: "uuid", nullable: false, defaultValueSql: "uuidv7()"),
                    user_uid = table.Column<Guid>(type: "uuid", nullable: false),
                    relying_party_id = table.Column<string>(type: "character varying(253)", maxLength: 253, nullable: false),
                    credential_id = table.Column<byte[]>(type: "bytea", nullable: false),
                    public_key = table.Column<byte[]>(type: "bytea", nullable: false),
                    attestation_object = table.Column<byte[]>(type: "bytea", nullable: false),
                    client_data_json = table.Column<byte[]>(type: "bytea", nullable: false),
                    transports = table.Column<string[]>(type: "text[]", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_passkeys", x => x.passkey_uid);
                    table.ForeignKey(
                        name: "FK_passkeys_users_user_uid",
                        column: x => x.user_uid,
                        principalSchema: "identity",
                        principalTable: "users",
                        principalColumn: "user_uid",
                        onDelete: ReferentialAction.Cascade);
                });

            migrationBuilder.CreateTable(
                name: "recovery_codes",
                schema: "identity",
                columns: table => new
                {
                    recovery_code_uid = table.Column<Guid>(type: "uuid", nullable: false, defaultValueSql: "uuidv7()"),
                    user_uid = table.Column<Guid>(type: "uuid", nullable: false),
                    code_hash = table.Column<string>(type: "text", nullable: false),
                    used_at_utc = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    revoked_at_utc = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    concurrency_token = table.Column<Guid>(type: "uuid", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_recovery_codes", x => x.recovery_code_uid);
                    table.ForeignKey(
                        name: "FK_recovery_codes_users_user_uid",
                        column: x => x.user_uid,
                        principalSchema: "identity",
                        principalTable: "users",
                        principalColumn: "user_uid",
                        onDelete: ReferentialAction.Cascade);
                });

            migrationBuilder.CreateTable(
                name: "multi_factor_challenges",
                schema: "identity",
                columns: table => new
                {
                    challenge_uid = table.Column<Guid>(type: "uuid", nullable: false, defaultValueSql: "uuidv7()"),
                    user_uid = table.Column<Guid>(type: "uuid", nullable: false),
                    method_uid = table.Column<Guid>(type: "uuid", nullable: true),
                    purpose = table.Column<string>(type: "text", nullable: false),
                    transaction_token_hash = table.Column<string>(type: "text", nullable: false),
                    expires_at_utc = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                    concurrency_token = table.Column<Guid>(type: "uuid", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_multi_factor_challenges", x => x.challenge_uid);
                    table.ForeignKey(
                        name: "FK_multi_factor_challenges_multi_factor_methods_method_uid",
                        column: x => x.method_uid,
                        principalSchema: "identity",
                        principalTable: "multi_factor_methods",
                        principalColumn: "method_uid",
                        onDelete: ReferentialAction.SetNull);
                    table.ForeignKey(
                        name: "FK_multi_factor_challenges_users_user_uid",
                        column: x => x.user_uid,
                        principalSchema: "identity",
                        principalTable: "users",
                        principalColumn: "user_uid",
                        onDelete: ReferentialAction.Cascade);
                });

            migrationBuilder.CreateIndex(
                name: "ix_multi_factor_challenges_expires_at_utc",
                schema: "identity",
                table: "multi_factor_challenges",
                column: "expires_at_utc");

            migrationBuilder.CreateIndex(
                name: "ix_multi_factor_challenges_method_uid",
                schema: "identity",
                table: "multi_factor_challenges",
                column: "method_uid");

            migrationBuilder.CreateIndex(
                name: "ix_multi_factor_challenges_transaction_token_hash",
                schema: "identity",
                table: "multi_factor_challenges",
                column: "transaction_token_hash",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "ix_multi_factor_challenges_user_uid_purpose_expires_at_utc",
                schema: "identity",
                table: "multi_factor_challenges",
                columns: new[] { "user_uid", "purpose", "expires_at_utc" });

            migrationBuilder.CreateIndex(
                name: "ix_multi_factor_methods_user_uid_is_enabled_is_verified",
                schema: "identity",
                table: "multi_factor_methods",
                columns: new[] { "user_uid", "is_enabled", "is_verified" });

            migrationBuilder.CreateIndex(
                name: "ix_multi_factor_methods_user_uid_method_kind",
                schema: "identity",
                table: "multi_factor_methods",
                columns: new[] { "user_uid", "method_kind" });

            migrationBuilder.CreateIndex(
                name: "ix_passkey_ceremonies_expires_at_utc",
                schema: "identity",
                table: "passkey_ceremonies",
                column: "expires_at_utc");

            migrationBuilder.CreateIndex(
                name: "ix_passkey_ceremonies_user_uid_purpose_expires_at_utc",
                schema: "identity",
                table: "passkey_ceremonies",
                columns: new[] { "user_uid", "purpose", "expires_at_utc" });

            migrationBuilder.CreateIndex(
                name: "ix_passkeys_relying_party_id_credential_id",
                schema: "identity",
                table: "passkeys",
                columns: new[] { "relying_party_id", "credential_id" },
                unique: true);

            migrationBuilder.CreateIndex(
                name: "ix_passkeys_user_uid_relying_party_id",
                schema: "identity",
                table: "passkeys",
                columns: new[] { "user_uid", "relying_party_id" });

            migrationBuilder.CreateIndex(
                name: "ix_recovery_codes_user_uid_code_hash",
                schema: "identity",
                table: "recovery_codes",
                columns: new[] { "user_uid", "code_hash" },
                unique: true);

            migrationBuilder.CreateIndex(
                name: "ix_recovery_codes_user_uid_used_at_utc_revoked_at_utc",
                schema: "identity",
                table: "recovery_codes",
                columns: new[] { "user_uid", "used_at_utc", "revoked_at_utc" });
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "multi_factor_challenges",
                schema: "identity");

            migrationBuilder.DropTable(
                name: "passkey_ceremonies",
                schema: "identity");

            migrationBuilder.DropTable(
                name: "passkeys",
                schema: "identity");

            migrationBuilder.DropTable(
                name: "recovery_codes",
                schema: "identity");

            migrationBuilder.DropTable(
                name: "multi_factor_methods",
                schema: "identity");
        }
    }
}
