/*
 * Parses version strings of the form prefix.a.b.c into three integers and compares them field by
 * field, most significant field first.
 */
using System.Linq;

namespace DP40_FirmUpdater
{
    class Version
    {
        const int VERSION_LENGTH = 3;

        private int[] VersionArray { get; set; }

        public bool Valid => VersionArray != null;

        public Version(string version_str)
        {
            // The first token is dropped, so "Ver.1.02.0000" gives 1, 2 and 0. Any other token
            // count, or a field that is not an integer, leaves VersionArray null and Valid false.
            var nums = version_str.Split('.').Skip(1).ToArray();
            if (nums.Length != VERSION_LENGTH)
            {
                return;
            }

            var array = new int[VERSION_LENGTH];
            for (var i = 0; i < VERSION_LENGTH; i++)
            {
                if (!int.TryParse(nums[i], out var num))
                {
                    return;
                }
                array[i] = num;
            }
            VersionArray = array;
        }

        public bool IsEqual(Version version)
        {
            return VersionArray.SequenceEqual(version.VersionArray);
        }

        public bool IsOlder(Version version)
        {
            for (var i = 0; i < VersionArray.Length; i++)
            {
                if (VersionArray[i] < version.VersionArray[i])
                {
                    return true;
                }
                else if (VersionArray[i] > version.VersionArray[i])
                {
                    return false;
                }
            }
            return false;
        }

        public bool IsNewer(Version version)
        {
            // Newer means neither equal nor older. Comparing 1.02.0000 with 1.01.0005 is decided
            // at the second field, where 2 is greater than 1.
            if (IsEqual(version))
            {
                return false;
            }

            if (IsOlder(version))
            {
                return false;
            }

            return true;
        }
    }
}
