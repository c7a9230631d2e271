/*
 * Checks two helpers on CAML: OpenCAMLFile reads the key=value lines of a file's leading comment
 * into its ref arguments and returns the rest as an XmlDocument, and CreateDateFromISO8601DateTime
 * parses only ISO 8601 text.
 */
namespace CYROMEX.Tests.Server
{
    using System;
    using System.IO;
    using System.Xml;
    using CYROMEX.UtilityFunctions;
    using Xunit;

    public class CAMLTests
    {
        [Fact]
        public void ReadsTheConnectionInfoFromTheFilesComment()
        {
            string path = Path.GetTempFileName();
            // Each header line is key=value; "Url = …" shows that spaces around the = are trimmed
            // from both sides.
            File.WriteAllText(path, "<!--\nConnectionType=Server\nUrl = http://localhost/projects\nIsCustomCredentials=True\nUserName=alice\n"
                + "Password=secret\nDomain=DEMO\nListName=Tasks\nListGuid={6a1d0c6e-8f3b-4b0e-9a51-2f1c3d4e5a02}\n--><View><Query /></View>");
            string connectionType = null, url = null, userName = null, password = null, domain = null, listName = null, listGuid = null;
            bool isCustomCredentials = false;

            // The ref arguments are filled from the header, and the returned document is the
            // markup after the comment, with View as its root.
            XmlDocument document = CAML.OpenCAMLFile(path, ref connectionType, ref url, ref isCustomCredentials, ref userName, ref password, ref domain, ref listName, ref listGuid);

            Assert.Equal("View", document.DocumentElement.Name);
            Assert.Equal(new[] { "Server", "http://localhost/projects", "alice", "secret", "DEMO", "Tasks", "{6a1d0c6e-8f3b-4b0e-9a51-2f1c3d4e5a02}" },
                new[] { connectionType, url, userName, password, domain, listName, listGuid });
            // The text "True" in the header becomes the bool true.
            Assert.True(isCustomCredentials);
        }

        [Fact]
        public void ReadsOnlyIso8601Dates()
        {
            // A value ending in Z keeps its time; a date-only value gives midnight; a non-ISO form
            // gives null instead of throwing.
            Assert.Equal(new DateTime(2010, 3, 5, 14, 30, 0), CAML.CreateDateFromISO8601DateTime("2010-03-05T14:30:00Z"));
            Assert.Equal(new DateTime(2010, 3, 5), CAML.CreateDateFromISO8601DateTime("2010-03-05"));
            Assert.Null(CAML.CreateDateFromISO8601DateTime("5/3/2010"));
        }
    }
}
