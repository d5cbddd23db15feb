using System.Runtime.InteropServices;
using Xunit;

namespace KSoNivdeBD.Tests
{
    public class KSoNivdeTests
    {
        [Fact]
        public void LlamadaAntesDeSetAppserverLanzaCOMException()
        {
            Assert.Throws<COMException>(() => new KSoNivde().BuscarFechaServidor());
        }
    }
}
