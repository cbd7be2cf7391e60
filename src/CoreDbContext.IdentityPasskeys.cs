/*
 * Maps three identity-schema tables, for passkeys, passkey ceremonies and multi-factor methods,
 * into the PostgreSQL model. Each table hangs off a user row through a foreign key that cascades
 * on delete.
 */
using Core.Persistence.Entities;
using Microsoft.EntityFrameworkCore;

namespace Core.Persistence;

public partial class CoreDbContext
{
	void ConfigureIdentityPasskeyEntities(ModelBuilder modelBuilder)
	{
		modelBuilder.Entity<IdentityPasskeyEntity>(entity =>
		{
			entity.ToTable("passkeys", "identity");
			entity.HasKey(e => e.PasskeyUid);

			// When the application sends no key, the database fills it from its uuidv7() function.
			entity.Property(e => e.PasskeyUid).HasDefaultValueSql("uuidv7()");
			// 253 is the longest allowed DNS name, which bounds a relying-party domain.
			entity.Property(e => e.RelyingPartyId).HasMaxLength(253);
			entity.Property(e => e.CredentialId).HasColumnType("bytea");
			entity.Property(e => e.PublicKey).HasColumnType("bytea");
			entity.Property(e => e.AttestationObject).HasColumnType("bytea");
			entity.Property(e => e.ClientDataJson).HasColumnType("bytea");
			entity.Property(e => e.Transports).HasColumnType("text[]");
			// A credential ID may occur only once per relying party, so inserting a duplicate pair
			// fails with a unique-constraint error.
			entity.HasIndex(e => new { e.RelyingPartyId, e.CredentialId }).IsUnique();
			entity.HasIndex(e => new { e.UserUid, e.RelyingPartyId });
			// Deleting a user deletes that user's passkeys in the database as well.
			entity
				.HasOne<IdentityUserEntity>()
				.WithMany()
				.HasForeignKey(e => e.UserUid)
				.OnDelete(DeleteBehavior.Cascade)
				.HasConstraintName("fk_passkeys_users_user_uid");
		});

		modelBuilder.Entity<IdentityPasskeyCeremonyEntity>(entity =>
		{
			entity.ToTable("passkey_ceremonies", "identity");
			entity.HasKey(e => e.CeremonyUid);

			// The application must assign the ceremony key itself before inserting a row.
			entity.Property(e => e.CeremonyUid).ValueGeneratedNever();
			entity.Property(e => e.Purpose).HasMaxLength(32);
			entity.Property(e => e.RelyingPartyId).HasMaxLength(253);
			entity.HasIndex(e => e.ExpiresAtUtc);
			entity.HasIndex(e => new { e.UserUid, e.Purpose, e.ExpiresAtUtc });
			entity
				.HasOne<IdentityUserEntity>()
				.WithMany()
				.HasForeignKey(e => e.UserUid)
				.OnDelete(DeleteBehavior.Cascade)
				.HasConstraintName("fk_passkey_ceremonies_users_user_uid");
		});

		modelBuilder.Entity<IdentityMultiFactorMethodEntity>(entity =>
		{
			entity.ToTable("multi_factor_methods", "identity");
			entity.HasKey(e => e.MethodUid);

			entity.Property(e => e.MethodUid).HasDefaultValueSql("uuidv7()");
			entity.HasIndex(e => new { e.UserUid, e.MethodKind });
			entity.HasIndex(e => new { e.UserUid, e.IsEnabled, e.IsVerified });
			// Updates compare the token's loaded value, so a concurrent change makes SaveChanges
			// throw DbUpdateConcurrencyException.
			entity.Property(e => e.ConcurrencyToken).IsConcurrencyToken();
			entity
				.HasOne<IdentityUserEntity>()
				.WithMany()
				.HasForeignKey(e => e.UserUid)
				.OnDelete(DeleteBehavior.Cascade)
				.HasConstraintName("fk_multi_factor_methods_users_user_uid");
		});
	}
}
