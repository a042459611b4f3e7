using ContactsImport.cls;
using Xunit;

namespace ContactsImport.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void Md5()
        {
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Encryption.MD5Enprypt("abc"));

        }
    }
}
