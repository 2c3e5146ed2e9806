using System;
using Xunit;

namespace AtlasNebula.Tests
{
    public class PageTests
    {
        [Fact]
        public void Smoke() { Assert.True(true); }
    }
}
