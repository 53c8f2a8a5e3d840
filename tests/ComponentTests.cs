/*
 * Builds real packages and mail templates and checks what comes back out of them. The first test
 * zips a package into 65,536-byte segments and unzips it into a target folder. It then reads three
 * manifest sequences through the resolvers made by PackageFactory: map metadata and cells, ship
 * inventory, and notices. The mail tests write template XML files under ClientTests.Root() and
 * fill their ${...} placeholders from variables set on a NotificationMail.
 */
using System;
using System.IO;
using System.Linq;
using Catalog.App.Component;
using Catalog.App.Component.Mail;
using Catalog.App.Component.Mail.Impl;
using Catalog.Client;
using Catalog.Code;
using Catalog.Domain.Scheduler;
using Catalog.External.Domain;
using Catalog.Package;
using Catalog.Package.Zip;
using Feather.Core;
using Feather.Core.Net;
using Galtalix.Common.Utils;
using Galtalix.Core;
using Xunit;

namespace Catalog.Tests
{
    public class ComponentTests
    {
        [Fact]
        public void PackageIsZippedInSegmentsAndUnzipped()
        {
            var root = ClientTests.Root();
            // 6000 fragments of 24 hex characters give 144,000 characters of random text. That is
            // far more than one 65,536-byte segment, which is why the check below can expect a
            // second segment, update.z01.
            var list = string.Concat(Enumerable.Range(0, 6000).Select(i => Guid.NewGuid().ToString("N").Substring(0, 24)));
            var build = ClientTests.BuildPackage(root, "3", "Hello", segmentSize: 65536, list: list);
            Assert.True(File.Exists(Path.Combine(build, "update.z01")));

            var target = Directory.CreateDirectory(Path.Combine(root, "target")).FullName;
            var context = PackageContext.New();
            // Input and probing paths both point at the unzip target, and the output path is a
            // separate temp folder where extracted files such as chartlist.bin land.
            context.InputPath = context.ProbingPath = target;
            context.OutputPath = Directory.CreateDirectory(Path.Combine(root, "temp")).FullName;
            var setting = PackageZipSetting.New();
            setting.InputPath = build;
            setting.OutputPath = target;
            DataPackage package;
            using (var zip = new IonicPackageZipHandler(setting))
                package = zip.Uncompress("update.zip", context);

            var factory = PackageFactory.New(MapMetadataHeaderProvider.New(CatalogCodes.New(ClientCodeService.New(ShipDatabase.Create()))));
            // Single throws unless exactly one sequence's invoker has the given SIN, so SINs 1, 2
            // and 3 must each be unique in the built manifest.
            Func<int, Sequence> sequence = sin => package.Manifest.Sequences.Single(s => package.GetInvoker(s.Invoker.Id).SIN == sin);

            // Sequence 1 must resolve to exactly one map; its category, type and edition come from
            // the codes built over ShipDatabase.Create().
            var map = Assert.Single(factory.MapResolver(package).Resolve(sequence(1)));
            Assert.Equal(new[] { "101", "102", "3" }, new[] { map.Metadata.CategoryCode, map.Metadata.TypeCode, map.Metadata.Edition });
            var cell = Assert.Single(map.Cells);
            Assert.Equal(new[] { "GB100001", "25000", "U1" }, new[] { cell.Name, cell.Scale, cell.UnitId });
            Assert.Equal(new[] { 51.507351M, 51.6M }, cell.Data.Polygons.Single().Positions.Select(p => p.Latitude));
            Assert.Equal("CAT1", Assert.Single(map.UnitOfSales).CatalogueNumber);

            var ships = factory.InventoryResolver(package).Resolve(sequence(2)).SelectMany(b => b.Items).ToArray();
            Assert.Equal(new[] { "S01", "S02" }, ships.Select(s => s.ShipCode));
            Assert.Equal("GB100001", ships[0].Items.Single().ItemCode);

            var notices = factory.NoticeResolver(package).Resolve(sequence(3));
            Assert.Equal("Hello", notices.Notices.Single().Content.Subject.ToString());
            // The list passed to BuildPackage must come back unchanged as chartlist.bin under the
            // context's output path.
            Assert.Equal(list, File.ReadAllText(Path.Combine(context.OutputPath, "chartlist.bin")));
        }

        static MailTemplateFile TemplateFile(string code, string subject, string body)
        {
            var path = Path.Combine(ClientTests.Root(), code + ".xml");
            // Writes the template as code + ".xml" under the test root, with subject and body held
            // as CData, and returns the file that the factory loads from.
            File.WriteAllText(path, XmlSerializerUtil<MailTemplateText>.New().ToXml(new MailTemplateText { Subject = new CData(subject), Body = new CData(body) }));
            return new MailTemplateFile(code, path);
        }

        [Fact]
        public void MailTemplateFillsSubjectAndBody()
        {
            // The "codes" variable on the server context is what turns the category code 101 into
            // the ${catalogue_type} text seen in the subject.
            var context = new ServerContext("mail").SetVariable("codes", CatalogCodes.New(ClientCodeService.New(ShipDatabase.Create())));
            var mail = new NotificationMail(1)
                .SetVariable(new CatalogDir { CategoryCode = "101", Version = 41, Dir = "AVCS_41", Status = "D" })
                .SetVariable(context);
            var factory = MailTemplateFactory<NotificationMail>.New(new[] {
                TemplateFile("410", "${catalogue_type} catalogue ${catalogue_version}", "Folder ${catalogue_dir}, status ${catalogue_status}") });

            var template = factory.New("410");
            // ${catalogue_version}, ${catalogue_dir} and ${catalogue_status} are taken from the
            // CatalogDir set on the mail: 41, AVCS_41 and D.
            Assert.Equal("UKHO catalogue 41", template.Subject(mail));
            Assert.Equal("Folder AVCS_41, status D", template.Body(mail));
        }

        [Fact]
        public void MailCodeWithoutTemplatesOfItsOwnUsesTheDefaults()
        {
            var factory = MailTemplateFactory<NotificationMail>.New(new[] { TemplateFile("999", "Ship ${ship_name}", "IMO ${imo}") });
            // Only a ShipInfo is set on this mail; ${ship_name} and ${imo} read its Name and IMO.
            var mail = new NotificationMail(1).SetVariable(new ShipInfo { Name = "Sea Lark", IMO = "9123456" });

            var template = factory.New("999");
            Assert.Equal("Ship Sea Lark", template.Subject(mail));
            Assert.Equal("IMO 9123456", template.Body(mail));
            Assert.Null(factory.New("410"));    // no template file for the code
        }
    }
}
