using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using MelviNor.Utilities.JsonHelper;
using Xunit;

namespace MelviNor.Utilities.Tests
{
    public class HelperTests
    {
        [DataContract]
        public class Meeting
        {
            [DataMember(Name = "title")]
            public string Title;

            [DataMember(Name = "attendees")]
            public List<int> Attendees;
        }

        [Fact]
        public void JsonRoundTrip()
        {
            // The accent and the embedded quotes check that both escaping and non-ASCII text
            // survive the round trip.
            string json = new Meeting { Title = "Réunion \"A\"", Attendees = new List<int> { 1, 2 } }.ToJSON();

            // The key is the DataMember name, not the field name.
            Assert.Contains("\"title\":", json);
            var back = json.FromJSON<Meeting>();
            Assert.Equal("Réunion \"A\"", back.Title);
            Assert.Equal(new[] { 1, 2 }, back.Attendees);
        }

        [Theory]
        [InlineData(false, "")]
        [InlineData(true, "salt-1234")]
        public void AesStringRoundTripAndWrongKey(bool base64Url, string salt)
        {
            string cipher = AesEncryption.EncryptionString("user-42?x=1", "key", "iv", salt, base64Url);

            Assert.Equal("user-42?x=1", AesEncryption.DecryptionString(cipher, "key", "iv", salt, base64Url));
            // Any exception is accepted for the wrong key; the test fixes no exception type.
            Assert.ThrowsAny<Exception>(() => AesEncryption.DecryptionString(cipher, "other key", "iv", salt, base64Url));
            // This plaintext is refused with ArgumentException rather than encrypted.
            Assert.Throws<ArgumentException>(() => AesEncryption.EncryptionString("ü", "key", "iv"));
        }

        [Fact]
        public void AesStreamRoundTripAndWrongKey()
        {
            Guid key = Guid.NewGuid();
            // 40 bytes span three 16-byte AES blocks once PKCS7 pads them to 48.
            byte[] plain = Encoding.UTF8.GetBytes(new string('x', 40));

            byte[] encrypted = AesEncryption.Encrypt(new MemoryStream(plain), key);

            Assert.Equal(plain, AesEncryption.Decrypt(encrypted, key));
            // The IV is random: PKCS7 padding under a wrong key is mostly refused, but by chance (about 1 in 256) it passes.
            byte[] decrypted = null;
            var error = Record.Exception(() => decrypted = AesEncryption.Decrypt(encrypted, new Guid("0a3bb8a2-24b0-4f24-8d2a-6b0a8f1d9e01")));
            Assert.True(error is CryptographicException || !plain.SequenceEqual(decrypted));
        }

        [Theory]
        [InlineData(0L)]
        [InlineData(90 * TimeSpan.TicksPerMinute)]
        [InlineData(-3 * TimeSpan.TicksPerDay)]
        [InlineData(12345L)]
        [InlineData(long.MaxValue)]
        [InlineData(long.MinValue)]
        public void BclTimeSpanAndGuidRoundTrip(long ticks)
        {
            // Extremes, negative spans and 12345 ticks (1.2345 ms, no whole unit) must all come
            // back unchanged.
            Assert.Equal(TimeSpan.FromTicks(ticks), TimeSpan.FromTicks(ticks).GetBclTimeSpan().GetSystemTimeSpan());

            Guid guid = Guid.NewGuid();
            Assert.Equal(guid, guid.GetBclGuid().GetSystemGuid());
        }
    }
}
