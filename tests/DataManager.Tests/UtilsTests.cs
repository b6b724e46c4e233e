/*
 * Checks the version encoding and its decoding back into bytes, the double comparisons with and
 * without an explicit tolerance, and the string lookup by key.
 */
using DataManager;
using Xunit;

// The services are static singletons sharing one session: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DataManager.Tests
{
    public class UtilsTests
    {
        [Fact]
        public void K3ObjectVersionRoundTripsMajorAndMinorBytes()
        {
            ushort version = Utils.EncodeK3ObjectVersion(2, 5);
            // Major in the high byte, minor in the low: (2, 5) gives 0x0205.
            Assert.Equal(0x0205, version);

            byte major = 0, minor = 0;
            Utils.DecodeK3ObjectVersion(version, ref major, ref minor);
            Assert.Equal(2, major);
            Assert.Equal(5, minor);
        }

        [Fact]
        public void ComparisonsCountADifferenceOfAtMostTheToleranceAsEqual()
        {
            // A difference of 0.005 is within 0.01, so 0; 0.02 exceeds it, giving 1 or -1 by sign.
            Assert.Equal(0, Utils.CompareDoubles(1.005, 1.0, 0.01));
            Assert.Equal(1, Utils.CompareDoubles(1.02, 1.0, 0.01));
            Assert.Equal(-1, Utils.CompareDoubles(1.0, 1.02, 0.01));

            // Without a tolerance argument, 1e-9 counts as equal and 1e-7 does not.
            Assert.True(Utils.IsEqual(1.0, 1.0 + 1e-9));
            Assert.False(Utils.IsEqual(1.0, 1.0 + 1e-7));
            Assert.False(Utils.IsLess(1.0 - 1e-9, 1.0));
            Assert.True(Utils.IsLess(1.0 - 1e-7, 1.0));
        }

        [Fact]
        public void GetStringFindsTheStringsTheCodeReads()
        {
            Assert.False(string.IsNullOrEmpty(Utils.GetString("ERROR_DB_SESSON_OPEN")));
            Assert.False(string.IsNullOrEmpty(Utils.GetString("ERROR_DELETE_HAS_DEPENDENCY")));
            Assert.Contains("{0}", Utils.GetString("DB_UPGRADE_DESCR"));
            // An unknown key gives null rather than an empty string.
            Assert.Null(Utils.GetString("NO_SUCH_KEY"));
        }
    }
}
