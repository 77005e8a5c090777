/*
 * Checks that MLEncryptDecrypt round-trips a string under the same key, and that either direction
 * returns an empty string when the text or the key is empty.
 */
using LANVIREN;
using Xunit;

public class MLEncryptDecryptTests
{
    [Fact]
    public void EncryptedStringComesBackWithTheSameKey()
    {
        string encrypted = MLEncryptDecrypt.GetEncryptedString("select * from items", "shared key");

        // The ciphertext must differ from the input, so a pass-through would fail here.
        Assert.NotEqual("select * from items", encrypted);
        Assert.Equal("select * from items", MLEncryptDecrypt.GetDecryptString(encrypted, "shared key"));
    }

    [Fact]
    public void EmptyStringOrEmptyKeyGivesEmptyString()
    {
        Assert.Equal(string.Empty, MLEncryptDecrypt.GetEncryptedString(string.Empty, "shared key"));
        Assert.Equal(string.Empty, MLEncryptDecrypt.GetEncryptedString("text", string.Empty));
        Assert.Equal(string.Empty, MLEncryptDecrypt.GetDecryptString(string.Empty, "shared key"));
        Assert.Equal(string.Empty, MLEncryptDecrypt.GetDecryptString("dGV4dA==", string.Empty));
    }
}
