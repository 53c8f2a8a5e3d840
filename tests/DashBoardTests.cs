/*
 * Tests the launcher's registration check and the XML config manager against files in a private
 * temp folder. WriteConfig builds a Registration_config.xml whose VESSEL block holds an IMO and
 * whose REGISTRATION block holds the markup each test passes in. UserRegistrationCheck.Check takes
 * that path and returns true only when the registration fields are filled. The last test saves a
 * VesselConfig with XmlMangerClass, loads it back, and checks that the saved file also passes the
 * check.
 */
using System;
using System.IO;
using eManager;
using Xunit;

namespace Catalog.Tests
{
    /// <summary>DashBoard: the launcher's registration gate and its config file.</summary>
    public class DashBoardTests : IDisposable
    {
        /// <summary>
        /// A new GUID folder per instance; xUnit builds a fresh instance for each test, so tests
        /// never share files.
        /// </summary>
        private readonly string __dir = Path.Combine(Path.GetTempPath(), "DashBoardTests_" + Guid.NewGuid().ToString("N"));

        public DashBoardTests()
        {
            Directory.CreateDirectory(__dir);
        }

        public void Dispose()
        {
            // Recursive delete removes each config file a test wrote.
            Directory.Delete(__dir, true);
        }

        private string WriteConfig(string registration)
        {
            string path = Path.Combine(__dir, "Registration_config.xml");
            File.WriteAllText(path,
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<AOS>\r\n  <VESSEL><IMO>9123456</IMO></VESSEL>\r\n  <REGISTRATION>" + registration + "</REGISTRATION>\r\n</AOS>");
            return path;
        }

        [Fact]
        public void Check_FilledRegistration_Passes()
        {
            // Ship name, customer name, e-mail and IMO are all present and non-blank, which is the
            // case Check accepts.
            string path = WriteConfig("<SHIPNAME><![CDATA[SEA STAR]]></SHIPNAME><CUST_NAME><![CDATA[Ocean Lines]]></CUST_NAME>"
                + "<EMAIL><![CDATA[ship@example.com]]></EMAIL><IMO>9123456</IMO>");

            Assert.True(UserRegistrationCheck.Check(path));
        }

        [Theory]
        [InlineData("<CUST_NAME><![CDATA[Ocean Lines]]></CUST_NAME><EMAIL><![CDATA[ship@example.com]]></EMAIL><IMO>9123456</IMO>")]
        [InlineData("<SHIPNAME><![CDATA[SEA STAR]]></SHIPNAME><CUST_NAME><![CDATA[Ocean Lines]]></CUST_NAME><EMAIL><![CDATA[]]></EMAIL><IMO>9123456</IMO>")]
        [InlineData("<SHIPNAME><![CDATA[SEA STAR]]></SHIPNAME><CUST_NAME><![CDATA[Ocean Lines]]></CUST_NAME><EMAIL><![CDATA[ship@example.com]]></EMAIL><IMO>   </IMO>")]
        public void Check_MissingOrBlankField_Fails(string registration)
        {
            Assert.False(UserRegistrationCheck.Check(WriteConfig(registration)));
        }

        [Fact]
        public void Check_MissingOrUnreadableFile_Fails()
        {
            // The file has not been written yet, so Check must return false rather than throw.
            Assert.False(UserRegistrationCheck.Check(Path.Combine(__dir, "Registration_config.xml")));

            // An unknown attribute makes the whole file read as an empty config.
            string path = WriteConfig("<SHIPNAME><![CDATA[SEA STAR]]></SHIPNAME><CUST_NAME><![CDATA[Ocean Lines]]></CUST_NAME>"
                + "<EMAIL><![CDATA[ship@example.com]]></EMAIL><IMO>9123456</IMO>");
            File.WriteAllText(path, File.ReadAllText(path).Replace("<REGISTRATION>", "<REGISTRATION SOURCE=\"x\">"));
            Assert.False(UserRegistrationCheck.Check(path));
        }

        [Fact]
        public void XmlManger_SaveThenLoad_KeepsValues()
        {
            string path = Path.Combine(__dir, "Registration_config.xml");
            VesselConfig config = new VesselConfig();
            config.Vessel.IMO = "IMO 9123456";
            config.Vessel.SHIPNAME = "SEA STAR";
            config.Vessel.ROTATION = "Busan <> Rotterdam & back";
            config.Vessel.DEPARTURE.PORT = "BUSAN";
            config.Registration.SHIPNAME = "SEA <STAR>";
            config.Registration.CUSTNAME = "Ocean & Lines";
            config.Registration.EMAIL = "ship@example.com";
            config.Registration.IMO = "9123 456";
            config.Registration.GrossTonnage = "52000";

            XmlMangerClass manager = new XmlMangerClass();
            Assert.True(manager.Save(config, path));
            VesselConfig loaded = manager.LoadConfig(path);

            // Spaces are gone after loading: "IMO 9123456" comes back as "IMO9123456" and the
            // registration IMO "9123 456" as "9123456". Text with <, > and & survives unchanged.
            Assert.Equal("IMO9123456", loaded.Vessel.IMO);
            Assert.Equal("SEA STAR", loaded.Vessel.SHIPNAME);
            Assert.Equal("Busan <> Rotterdam & back", loaded.Vessel.ROTATION);
            Assert.Equal("BUSAN", loaded.Vessel.DEPARTURE.PORT);
            Assert.Equal("SEA <STAR>", loaded.Registration.SHIPNAME);
            Assert.Equal("Ocean & Lines", loaded.Registration.CUSTNAME);
            Assert.Equal("ship@example.com", loaded.Registration.EMAIL);
            Assert.Equal("9123456", loaded.Registration.IMO);
            Assert.Equal("52000", loaded.Registration.GrossTonnage);
            // A file written by Save must pass the same registration gate as a hand-written one.
            Assert.True(UserRegistrationCheck.Check(path));
        }
    }
}
