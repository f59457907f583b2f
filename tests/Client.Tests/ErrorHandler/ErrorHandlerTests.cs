using System;
using System.IO;
using System.Text;
using Integral.ErrorHandler;
using Xunit;

namespace Client.Tests.ErrorHandler
{
    public class ErrorHandlerTests
    {
        [Fact]
        public void FileLogger_WritesLines_AndWrapsToTheStartWhenFull()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".log");
            try
            {
                var logger = new FileLogger(path, 10);
                logger.WritelineToLogFile("abcdef");
                Assert.Equal("abcdef", ReadLog(path));

                // 6 + 4 bytes reach the limit, so the write starts over at 0 and the old tail stays.
                logger.WritelineToLogFile("XYZW");
                Assert.Equal("XYZWef", ReadLog(path));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void FileLogger_WritesACharacterAbove255AsAQuestionMark()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".log");
            try
            {
                var logger = new FileLogger(path, 100);
                logger.WritelineToLogFile("Price \u20ac5");
                Assert.Equal("Price ?5", ReadLog(path));
            }
            finally
            {
                File.Delete(path);
            }
        }

        private static string ReadLog(string path)
        {
            // The logger leaves the stream it opened first unclosed (sharing writes only) until it is
            // finalized, so the file can be read only after that.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            return File.ReadAllText(path);
        }

        [Fact]
        public void ErrorDebug_ExpandException_ListsEachLevelOfTheChain()
        {
            var e = new InvalidOperationException("outer", new ArgumentException("inner"));

            string text = ErrorDebug.ExpandException(e);

            Assert.Contains("outer", text);
            Assert.Contains("inner", text);
            Assert.True(text.IndexOf("outer", StringComparison.Ordinal) < text.IndexOf("inner", StringComparison.Ordinal));
        }
    }
}
