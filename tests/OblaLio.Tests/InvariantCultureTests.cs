using System.Globalization;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace OblaLio.Tests
{
    /// <summary>
    /// Runs a class's tests under the invariant culture, since formatting and parsing follow the
    /// current culture. Tests run one at a time, as some change the shared unit sets.
    /// </summary>
    public abstract class InvariantCultureTests
    {
        protected InvariantCultureTests()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }
    }
}
