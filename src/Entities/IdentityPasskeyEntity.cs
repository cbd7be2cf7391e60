/*
 * Stored passkey whose credential bytes and transports round-trip as arrays; CredentialId is
 * unique per RelyingPartyId only, and saving assigns a version 7 PasskeyUid.
 */
namespace Core.Persistence.Entities;

public class IdentityPasskeyEntity
{
    public Guid PasskeyUid { get; set; }
    public Guid UserUid { get; set; }
    public string RelyingPartyId { get; set; } = "";
    public byte[] CredentialId { get; set; } = [];
    public byte[] PublicKey { get; set; } = [];
    public byte[] AttestationObject { get; set; } = [];
    public byte[] ClientDataJson { get; set; } = [];
    public string[] Transports { get; set; } = [];
}
