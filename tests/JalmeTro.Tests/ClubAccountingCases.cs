using System.Collections.Generic;
using JalmeTro.ClubAccounting;
using Xunit;

namespace JalmeTro.Tests {
    /// <summary>
    /// The [TestCase] methods of JalmeTro.ClubAccounting, one xunit case each.
    /// </summary>
    public class ClubAccountingCases {
        public static IEnumerable<object[]> Cases {
            get { return PartCases.Of(typeof(Club).Assembly); }
        }

        [Theory]
        [MemberData(nameof(Cases))]
        public void Run(string name) {
            PartCases.Run(name);
        }
    }
}
