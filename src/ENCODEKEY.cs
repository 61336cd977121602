namespace Encryption
{
	/// <summary>
	/// Parts of an encrypted save text: the hash of the plain text and the cipher text.
	/// </summary>
	public enum ENCODEKEY
	{
		Hash,
		Content,
	}
}
