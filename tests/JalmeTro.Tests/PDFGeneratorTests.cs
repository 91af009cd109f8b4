/*
 * Checks the state tax PDF generators end to end. Each test builds a small club in its own
 * temporary database with TestClub, runs one year's state calculation and passes the result to the
 * matching PDFGenerator. Pdf writes the output bytes to a temporary file, runs pdftotext -bbox on
 * it, and keeps each word's page and box in PDF coordinates. Location reads a field's expected x
 * and y from the location table embedded beside the generator, so the assertions follow that table
 * rather than fixed numbers. At checks that a value starts or ends at such a place; On only checks
 * that words stand together on one line of a page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using JalmeTro.ClubAccounting;
using JalmeTro.ClubAccounting.Desktop;
using Xunit;
using PDF2007 = JalmeTro.ClubAccounting.TaxPrinter2007StatePDF.PDFGenerator;
using PDF2008 = JalmeTro.ClubAccounting.TaxPrinter2008StatePDF.PDFGenerator;
using PDF2011 = JalmeTro.ClubAccounting.TaxPrinter2011StatePDF.PDFGenerator;
using PDF2012 = JalmeTro.ClubAccounting.TaxPrinter2012StatePDF.PDFGenerator;

namespace JalmeTro.Tests {
    /// <summary>
    /// The state PDF generators, one state form each, as the state
    /// printers join them: the year's calculation on a club database made by the library's own
    /// calls, then PDFGenerator.GenerateXX into a java.io.ByteArrayOutputStream. The PDF is read back
    /// with pdftotext (poppler-utils): its page count, and values printed where the year's location
    /// table puts them, on the page the form's template gives them.
    /// </summary>
    public class PDFGeneratorTests {
        /// <summary>
        /// The club's employer number. Arizona's test checks it on the return, and the
        /// missing-field test checks it at its table place.
        /// </summary>
        private const string EIN = "12-3456789";

        /// <summary>
        /// Ann (SSN 123-45-6789) deposits 1000 and Bob (SSN 987-65-4321) 3000 on 10 January, the
        /// club earns 200 interest on 30 June, and the year's earnings are distributed: 50 to Ann
        /// and 150 to Bob.
        /// </summary>
        private sealed class TestClub : IDisposable {
            /// <summary>
            /// Each TestClub gets its own temporary database, which Dispose releases.
            /// </summary>
            public DesktopClubAccountingFactory Db = DesktopClubAccountingFactory.OpenTemporary();
            public DesktopClub Club;
            public DesktopMember Ann, Bob;
            /// <summary>
            /// Maps each member ID to true. It is passed as the residents table to the state
            /// calculations that take one.
            /// </summary>
            public Hashtable Residents = new Hashtable();

            public TestClub(int year) {
                Club = Db.MakeClub();
                Club.Name = "Test Club";
                Club.Insert();
                // The cash account that both the deposits and the interest go through.
                int account = Main.NewCashAccount(Club, "Broker", "Broker");
                Ann = NewMember("Ann", "Lee", "123-45-6789");
                Bob = NewMember("Bob", "Ray", "987-65-4321");
                Residents[Ann.ID] = true;
                Residents[Bob.ID] = true;
                Hashtable deposits = new Hashtable();
                deposits[Ann.ID] = 1000.0;
                // These amounts set the shares the later checks rely on. Bob's 3000 of the 4000 is
                // 75%: the 75.00 on Colorado's list, the 75 and 00 on Indiana's schedules, and 150
                // of the 200 interest on Iowa's.
                deposits[Bob.ID] = 3000.0;
                MemberTransactions.RecordDeposit(Club, new DateTime(year, 1, 10), account, TAccount.DEPOSIT_CASH, deposits, new Hashtable(), "");
                AccountIncome.RecordAccountIncome(Club, 200, new DateTime(year, 6, 30), account, "", TAccount.DIST_INTEREST);
                // Distribution comes last, after the deposits and the interest of the same year
                // are recorded.
                Club.Distribute(year, new Hashtable(), new Hashtable(), 0, null);
            }

            private DesktopMember NewMember(string first, string last, string ssn) {
                DesktopMember m = Db.MakeMember(Club);
                m.Insert();
                m.FirstName = first;
                m.LastName = last;
                m.SSN = ssn;
                m.InsertProfile();
                return m;
            }

            public void Dispose() {
                Db.Dispose();
            }
        }

        /// <summary>
        /// One word of the PDF as pdftotext -bbox gives it, turned into PDF coordinates: x from the
        /// left, Bottom and Top from the foot of the page.
        /// </summary>
        private sealed class Word {
            /// <summary>
            /// Page starts at 1 and follows the order in which pdftotext lists the pages.
            /// </summary>
            public int Page;
            public double Left, Right, Bottom, Top;
            public string Text;

            public override string ToString() {
                // Dump uses this form, so failure messages show each word with its page and box.
                return string.Format(CultureInfo.InvariantCulture, "p{0} [{1:0.#}..{2:0.#}, {3:0.#}..{4:0.#}] {5}", Page, Left, Right, Bottom, Top, Text);
            }
        }

        private sealed class Pdf {
            /// <summary>
            /// Pages counts the page elements found. Words holds every word in output order, page
            /// by page, and On relies on that order.
            /// </summary>
            public int Pages;
            public List<Word> Words = new List<Word>();

            public Pdf(java.io.ByteArrayOutputStream os) {
                // toByteArray gives Java's signed bytes. BlockCopy copies their bits unchanged, so
                // -1 becomes 255.
                sbyte[] b = os.toByteArray();
                byte[] bytes = new byte[b.Length];
                Buffer.BlockCopy(b, 0, bytes, 0, b.Length);
                // pdftotext reads from a file, so the PDF goes to a temporary one. The finally
                // block deletes it even if the tool fails.
                string file = Path.GetTempFileName();
                try {
                    File.WriteAllBytes(file, bytes);
                    // With -bbox, pdftotext writes an HTML page holding a box for each word, and
                    // "-" sends that page to standard output. The quotes keep a path with spaces
                    // as one argument.
                    ProcessStartInfo psi = new ProcessStartInfo("pdftotext", "-bbox \"" + file + "\" -");
                    psi.UseShellExecute = false;
                    psi.RedirectStandardOutput = true;
                    string xml;
                    using (Process p = Process.Start(psi)) {
                        // Reading all the output before WaitForExit keeps the child process from
                        // blocking on a full pipe.
                        xml = p.StandardOutput.ReadToEnd();
                        p.WaitForExit();
                    }
                    // Singleline lets .*? span the lines inside a page, and the lazy match stops
                    // at the first closing tag, so each page is a separate match.
                    foreach (Match page in Regex.Matches(xml, "<page width=\"([\\d.]+)\" height=\"([\\d.]+)\">(.*?)</page>", RegexOptions.Singleline)) {
                        Pages++;
                        // pdftotext measures y down from the top, and the page height turns that
                        // into PDF's y measured up from the foot. On a page 792 high, yMin 100 and
                        // yMax 110 give Bottom 682 and Top 692.
                        double height = Num(page.Groups[2].Value);
                        // The word text is HTML-decoded, so entities such as &amp; compare as the
                        // printed characters.
                        foreach (Match w in Regex.Matches(page.Groups[3].Value, "<word xMin=\"([-\\d.]+)\" yMin=\"([-\\d.]+)\" xMax=\"([-\\d.]+)\" yMax=\"([-\\d.]+)\">([^<]*)</word>"))
                            Words.Add(new Word {
                                Page = Pages, Left = Num(w.Groups[1].Value), Right = Num(w.Groups[3].Value),
                                Bottom = height - Num(w.Groups[4].Value), Top = height - Num(w.Groups[2].Value),
                                Text = System.Net.WebUtility.HtmlDecode(w.Groups[5].Value)
                            });
                    }
                } finally {
                    File.Delete(file);
                }
            }

            private static double Num(string s) {
                return double.Parse(s, CultureInfo.InvariantCulture);
            }

            public string Dump() {
                return string.Join(Environment.NewLine, Words.Select(w => w.ToString()));
            }

            /// <summary>
            /// Whether the words of text stand on the page in that order, on one line.
            /// </summary>
            public bool On(int page, string text) {
                // The words of text are compared with consecutive words of the page in output
                // order. Each must match exactly and sit within 1 point of the first word's
                // Bottom, so "Bob Ray" matches only where Bob is directly followed by Ray on that
                // line. A page with fewer words than text gives false.
                string[] parts = text.Split(' ');
                List<Word> onPage = Words.Where(w => w.Page == page).ToList();
                for (int i = 0; i + parts.Length <= onPage.Count; i++)
                    if (Enumerable.Range(0, parts.Length).All(j => onPage[i + j].Text == parts[j] && Math.Abs(onPage[i + j].Bottom - onPage[i].Bottom) < 1))
                        return true;
                return false;
            }

            /// <summary>
            /// Asserts that text is printed on the page, starting (left aligned) or ending (right
            /// aligned) at x on the baseline y.
            /// </summary>
            public void At(int page, string text, float[] xy, bool right = false) {
                string[] parts = text.Split(' ');
                // Only the edge word is looked up: the first word when left-aligned, the last when
                // right-aligned. With right set, "Bob Ray" would be matched by the right edge of
                // Ray.
                string edge = right ? parts[parts.Length - 1] : parts[0];
                // The x value may be off by less than 1.5 points. The given baseline y must fall
                // inside the word's box, with half a point of slack below it.
                bool found = Words.Any(w => w.Page == page && w.Text == edge
                    && Math.Abs((right ? w.Right : w.Left) - xy[0]) < 1.5 && w.Bottom - 0.5 <= xy[1] && xy[1] <= w.Top);
                // On failure the message lists every word of the PDF, which shows where the text
                // actually landed.
                Assert.True(found, "\"" + text + "\" at (" + xy[0] + ", " + xy[1] + ") on page " + page + ":" + Environment.NewLine + Dump());
            }
        }

        /// <summary>
        /// A field's place in the location table embedded in the generator's library, read as
        /// LoadLocations reads it.
        /// </summary>
        private static float[] Location(Type generator, string state, string key) {
            // For state ny the resource name ends in IRSForms.NY.ny.tlv, beneath the generator's
            // namespace.
            string name = generator.Namespace + ".IRSForms." + state.ToUpper() + "." + state + ".tlv";
            using (StreamReader r = new StreamReader(generator.Assembly.GetManifestResourceStream(name))) {
                string line;
                while ((line = r.ReadLine()) != null) {
                    // Spaces are removed before splitting, so "key = x, y" and "key=x,y" read
                    // alike. A line without = is skipped.
                    string[] entry = line.Replace(" ", "").Split('=');
                    if (entry.Length >= 2 && entry[0] == key) {
                        string[] c = entry[1].Split(',');
                        // Only the first two numbers are used. They are parsed with the invariant
                        // culture, so the decimal point reads the same under any thread culture,
                        // the de-DE test below included.
                        return new float[] { float.Parse(c[0], CultureInfo.InvariantCulture), float.Parse(c[1], CultureInfo.InvariantCulture) };
                    }
                }
            }
            // The first matching line wins. If no line matches, this throws and names the key.
            throw new KeyNotFoundException(key);
        }

        /// <summary>
        /// A new, empty buffer for each generated PDF; the generators take it by ref.
        /// </summary>
        private static java.io.ByteArrayOutputStream Output() {
            return new java.io.ByteArrayOutputStream();
        }

        [Fact]
        public void NewYork2007_ReturnAttachmentRowsAndPartnerSchedules() {
            using (TestClub c = new TestClub(2007)) {
                ReportTaxPrinter2007.C204NY i204;
                new ReportTaxPrinter2007(c.Club, false).CalculateReportNY(c.Club.Name, EIN, "1 Main St", "Albany", "NY", "12207", new DateTime(2007, 1, 1),
                    false, 1, false, false, false, false, "", false, "0", "0", new Hashtable(), c.Residents, new Hashtable(), new Hashtable(), new Hashtable(), out i204);
                i204.generated = true;
                java.io.ByteArrayOutputStream os = Output();
                // Both member IDs are passed, so 4 pages per partner follow the attachment: 1 + 8
                // + 1 + 2 × 4 = 18.
                new PDF2007(c.Club).GenerateNY(i204, new ArrayList { c.Ann.ID, c.Bob.ID }, ref os);

                // Cover, the 8 pages of IT-204, the partner attachment and 4 pages per partner.
                Pdf pdf = new Pdf(os);
                Assert.Equal(18, pdf.Pages);
                Type g = typeof(PDF2007);
                // Page 2 is the return's first page, after the cover.
                pdf.At(2, "Test Club", Location(g, "ny", "p1_club_name"));
                float[] row = Location(g, "ny", "att_name");
                pdf.At(10, "Bob Ray", row);
                // Rows of the attachment step down the page by the y of att_shift. Bob is on the
                // first row, and Ann is on the next row, that far below.
                pdf.At(10, "Ann Lee", new float[] { row[0], row[1] - Location(g, "ny", "att_shift")[1] });
                // Page 11 is the first partner page, and it belongs to Bob.
                pdf.At(11, "Bob Ray", Location(g, "ny", "k1_p1_name"));
            }
        }

        [Fact]
        public void Wisconsin2007_ReturnAndPartnerSchedules() {
            using (TestClub c = new TestClub(2007)) {
                ReportTaxPrinter2007.C1065WI i1065;
                ArrayList k1s;
                new ReportTaxPrinter2007(c.Club, false).CalculateReportWI(c.Club.Name, EIN, "1 Main St", "Madison", "WI", "53703", new DateTime(2007, 1, 1), 1,
                    false, false, "0", "0", "Ann Lee", "555-1234", "", new Hashtable(), new Hashtable(), new Hashtable(), out i1065, out k1s);
                java.io.ByteArrayOutputStream os = Output();
                new PDF2007(c.Club).GenerateWI(i1065, k1s, ref os);

                // Cover, 3 return pages, the attachment and 2 pages per partner.
                Pdf pdf = new Pdf(os);
                // 1 + 3 + 1 + 2 × 2 = 9.
                Assert.Equal(9, pdf.Pages);
                Type g = typeof(PDF2007);
                pdf.At(2, "Test Club", Location(g, "wi", "f3_club_name"));
                // Page 6 is the first partner page, coming after the cover, the 3 return pages and
                // the attachment.
                pdf.At(6, "Bob Ray", Location(g, "wi", "k1_name"));
                pdf.At(6, "987-65-4321", Location(g, "wi", "k1_ssn"));
            }
        }

        [Fact]
        public void California2008_ReturnScheduleDAndPartnerSchedules() {
            using (TestClub c = new TestClub(2008)) {
                ReportTaxPrinter2008.C565 i565;
                ReportTaxPrinter2008.CSchedD schedD;
                ArrayList k1s;
                new ReportTaxPrinter2008(c.Club, false).CalculateReportCA(c.Club.Name, EIN, "1 Main St", "Sacramento", "", "95814", new DateTime(2008, 1, 1), 1, "",
                    false, false, false, false, false, false, false, false, false, false, false, false, false, 0, 0, 0, 0, new Hashtable(), c.Residents,
                    out i565, out schedD, out k1s);
                java.io.ByteArrayOutputStream os = Output();
                new PDF2008(c.Club).GenerateCA(i565, schedD, k1s, ref os);

                // Cover, 4 return pages, Schedule D and 3 pages per partner.
                Pdf pdf = new Pdf(os);
                // 1 + 4 + 1 + 2 × 3 = 12; page 7 starts the first partner's schedule.
                Assert.Equal(12, pdf.Pages);
                pdf.At(2, "Test Club", Location(typeof(PDF2008), "ca", "f1_4"));
                pdf.At(2, "131", Location(typeof(PDF2008), "ca", "iclubid_p1"));
                // Bob's name is only checked to stand on page 7, not checked against a table
                // place.
                Assert.True(pdf.On(7, "Bob Ray"), pdf.Dump());
            }
        }

        [Fact]
        public void Georgia2008_ReturnAndPartnerAttachment() {
            using (TestClub c = new TestClub(2008)) {
                ReportTaxPrinter2008.C700GA i700;
                ArrayList k1s;
                new ReportTaxPrinter2008(c.Club, false).CalculateReportGA(c.Club.Name, EIN, "1 Main St", "Atlanta", "GA", "30303", "060", "Fulton", "",
                    false, false, "", "", "", "555-1234", false, c.Residents, new Hashtable(), out i700, out k1s);
                java.io.ByteArrayOutputStream os = Output();
                new PDF2008(c.Club).GenerateGA(i700, k1s, ref os);

                // Cover, 3 return pages and the partner attachment; 2008 Georgia prints at fixed places.
                Pdf pdf = new Pdf(os);
                // 1 + 3 + 1 = 5, and both names are on the attachment, page 5.
                Assert.Equal(5, pdf.Pages);
                Assert.True(pdf.On(2, "Test Club") && pdf.On(5, "Bob Ray") && pdf.On(5, "Ann Lee"), pdf.Dump());
            }
        }

        [Fact]
        public void Missouri2008_ReturnAndPartnerAttachment() {
            using (TestClub c = new TestClub(2008)) {
                ReportTaxPrinter2008.C1065MO i1065;
                ArrayList k1s;
                new ReportTaxPrinter2008(c.Club, false).CalculateReportMO(c.Club.Name, EIN, "1 Main St", "Jefferson City", "MO", "65101",
                    false, false, false, "", "", new Hashtable(), c.Residents, out i1065, out k1s);
                java.io.ByteArrayOutputStream os = Output();
                new PDF2008(c.Club).GenerateMO(i1065, k1s, ref os);

                // Cover, the return and the partner list; the list's text block is closed before
                // the next page.
                Pdf pdf = new Pdf(os);
                // 1 + 1 + 1 = 3; the partner list on page 3 holds Bob's name and SSN.
                Assert.Equal(3, pdf.Pages);
                Assert.True(pdf.On(2, "Test Club") && pdf.On(3, "Bob Ray") && pdf.On(3, "987-65-4321"), pdf.Dump());
            }
        }

        [Fact]
        public void Pennsylvania2011_ScanBandReturnAndPartnerSchedules() {
            using (TestClub c = new TestClub(2011)) {
                ReportTaxPrinter2011.C1065PA i1065;
                ArrayList k1s;
                new ReportTaxPrinter2011(c.Club, false).CalculateReportPA(c.Club.Name, EIN, "1 Main St", "Harrisburg", "PA", "17101", new DateTime(2011, 1, 1), 1, "",
                    false, false, false, false, "0", "0", "0", "0", "0", false, false, false, false, false, false, false, false, false, false, "123-45-6789",
                    new Hashtable(), c.Residents, out i1065, out k1s);
                java.io.ByteArrayOutputStream os = Output();
                new PDF2011(c.Club).GeneratePA(i1065, k1s, ref os);

                // Cover, 3 return pages, schedules A, B, D (4) and M (2), the partner list and one
                // resident schedule per partner, in the OCR-A font of the scan band.
                Pdf pdf = new Pdf(os);
                // 1 + 3 + (1 + 1 + 4 + 2) + 1 + 2 = 15. Pages 1 to 13 hold the cover, return,
                // schedules and list, so page 14 is the first resident schedule, Bob's.
                Assert.Equal(15, pdf.Pages);
                Type g = typeof(PDF2011);
                // The scan band prints in capitals, so the club name and partner names are
                // expected upper-cased.
                pdf.At(2, "TEST CLUB", Location(g, "pa", "p65_1_club_name"));
                pdf.At(14, "RAY", Location(g, "pa", "pr_last_name"));
                pdf.At(14, "BOB", Location(g, "pa", "pr_first_name"));
            }
        }

        [Fact]
        public void Wisconsin2011And2012_TheWaiverPageCarriesTheClub() {
            // The same waiver check runs for 2011 and for 2012, each with its own calculation,
            // generator and location table.
            using (TestClub c = new TestClub(2011)) {
                ReportTaxPrinter2011.C1065WI i1065;
                ArrayList k1s;
                new ReportTaxPrinter2011(c.Club, false).CalculateReportWI(c.Club.Name, EIN, "1 Main St", "Madison", "WI", "53703", new DateTime(2011, 1, 1), 1,
                    false, false, "0", "0", "Ann Lee", "555-1234", "", new Hashtable(), new Hashtable(), new Hashtable(), out i1065, out k1s);
                java.io.ByteArrayOutputStream os = Output();
                new PDF2011(c.Club).GenerateWI(i1065, k1s, ref os);
                // The waiver is the first page, the EFT form the second.
                new Pdf(os).At(1, "TEST CLUB", Location(typeof(PDF2011), "wi", "waiver_club_name"));
            }
            using (TestClub c = new TestClub(2012)) {
                ReportTaxPrinter2012.C1065WI i1065;
                ArrayList k1s;
                new ReportTaxPrinter2012(c.Club, false).CalculateReportWI(c.Club.Name, EIN, "1 Main St", "Madison", "WI", "53703", new DateTime(2012, 1, 1), 1,
                    false, false, "0", "0", "Ann Lee", "555-1234", "", new Hashtable(), new Hashtable(), new Hashtable(), out i1065, out k1s);
                java.io.ByteArrayOutputStream os = Output();
                new PDF2012(c.Club).GenerateWI(i1065, k1s, ref os);
                new Pdf(os).At(1, "TEST CLUB", Location(typeof(PDF2012), "wi", "waiver_club_name"));
            }
        }

        [Fact]
        public void Arizona2012_ReturnAndPartnerSchedules() {
            using (TestClub c = new TestClub(2012)) {
                ReportTaxPrinter2012.C165AZ i165;
                ArrayList k1s;
                new ReportTaxPrinter2012(c.Club, false).CalculateReportAZ(c.Club.Name, EIN, "1 Main St", "Phoenix", "", "85001", new DateTime(2012, 1, 1),
                    false, "", "", false, "", false, "", "", "", "", "", "", "", false, new Hashtable(), c.Residents, out i165, out k1s);
                java.io.ByteArrayOutputStream os = Output();
                new PDF2012(c.Club).GenerateAZ(i165, k1s, ref os);

                // Cover, 2 return pages, the partner information sheet and one schedule per partner.
                Pdf pdf = new Pdf(os);
                // 1 + 2 + 1 + 2 = 6; page 5 is the first partner schedule, Bob's.
                Assert.Equal(6, pdf.Pages);
                Type g = typeof(PDF2012);
                pdf.At(2, "Test Club", Location(g, "az", "165_club_name"));
                pdf.At(2, "12-3456789", Location(g, "az", "165_ein"));
                pdf.At(5, "987-65-4321", Location(g, "az", "res_ssn"));
            }
        }

        [Fact]
        public void Colorado2012_ReturnAndPartnerRows() {
            using (TestClub c = new TestClub(2012)) {
                // The Colorado calculation is shared with UncheckedReturnAndMissingField below.
                ReportTaxPrinter2012.C106CO i106 = Colorado(c);
                java.io.ByteArrayOutputStream os = Output();
                new PDF2012(c.Club).GenerateCO(i106, ref os);

                // Extension page, 3 return pages and one statement page per partner.
                Pdf pdf = new Pdf(os);
                // 1 + 3 + 2 = 6; the partner rows are on page 3, the return's second page.
                Assert.Equal(6, pdf.Pages);
                Type g = typeof(PDF2012);
                pdf.At(2, "Test Club", Location(g, "co", "club_name"));
                float[] row = Location(g, "co", "att_rec_name");
                pdf.At(3, "Bob Ray", row);
                pdf.At(3, "Ann Lee", new float[] { row[0], row[1] - Location(g, "co", "att_shift")[1] });
                // Bob's share prints right-aligned as 75.00 at att_rec_percent: 3000 of 4000
                // deposited, or 150 of the 200 distributed.
                pdf.At(3, "75.00", Location(g, "co", "att_rec_percent"), true);
            }
        }

        /// <summary>
        /// Runs the 2012 Colorado calculation for the test club and returns its result.
        /// </summary>
        private static ReportTaxPrinter2012.C106CO Colorado(TestClub c) {
            ReportTaxPrinter2012.C106CO i106;
            new ReportTaxPrinter2012(c.Club, false).CalculateReportCO(c.Club.Name, EIN, "1 Main St", "Denver", "CO", "80202", "12345678",
                new DateTime(2012, 1, 1), false, false, false, "", "", "", new Hashtable(), out i106);
            return i106;
        }

        [Fact]
        public void Iowa2012_ReturnAndPartnerSchedules() {
            using (TestClub c = new TestClub(2012)) {
                ReportTaxPrinter2012.C1065IA i1065;
                new ReportTaxPrinter2012(c.Club, false).CalculateReportIA(c.Club.Name, EIN, "1 Main St", "Des Moines", "IA", "50309", new DateTime(2012, 1, 1), 1,
                    "0", "0", "0", "0", "0", new Hashtable(), c.Residents, false, false, false, false, false, "Ann Lee", "555-1234", out i1065);
                java.io.ByteArrayOutputStream os = Output();
                new PDF2012(c.Club).GenerateIA(i1065, ref os);

                // Cover, the return and one schedule per partner.
                Pdf pdf = new Pdf(os);
                // 1 + 1 + 2 = 4.
                Assert.Equal(4, pdf.Pages);
                Type g = typeof(PDF2012);
                pdf.At(2, "Test Club", Location(g, "ia", "1065_club_name"));
                // Amounts are right-aligned: the club's 200 of interest on the return, and Bob's
                // 150 of it on his schedule on page 3.
                pdf.At(2, "200.00", Location(g, "ia", "1065_line1"), true);
                pdf.At(3, "Bob Ray", Location(g, "ia", "k1_name"));
                pdf.At(3, "150.00", Location(g, "ia", "k1_line5"), true);
            }
        }

        [Fact]
        public void Indiana2012_ReturnAndPartnerSchedules() {
            using (TestClub c = new TestClub(2012)) {
                ReportTaxPrinter2012.C65IN i65;
                ArrayList k1s;
                new ReportTaxPrinter2012(c.Club, false).CalculateReportIN(c.Club.Name, EIN, "1 Main St", "Indianapolis", "IN", "46204", new DateTime(2012, 1, 1), 1,
                    false, false, false, false, false, "0", "555-1234", "Marion", "IN", "", new Hashtable(), c.Residents, out i65, out k1s);
                java.io.ByteArrayOutputStream os = Output();
                new PDF2012(c.Club).GenerateIN(i65, k1s, ref os);

                // Cover, the return's first page and one schedule per partner, all residents.
                Pdf pdf = new Pdf(os);
                // 1 + 1 + 2 = 4. Here Bob's 150 is expected without decimals and his name in
                // capitals.
                Assert.Equal(4, pdf.Pages);
                Type g = typeof(PDF2012);
                pdf.At(2, "TEST CLUB", Location(g, "in", "club_name"));
                pdf.At(3, "BOB", Location(g, "in", "k1_first_name"));
                pdf.At(3, "150", Location(g, "in", "k1_line5"), true);
            }
        }

        [Fact]
        public void Massachusetts2012_ReturnAndPartnerSchedules() {
            using (TestClub c = new TestClub(2012)) {
                ReportTaxPrinter2012.CF3MA f3;
                ArrayList k1s;
                new ReportTaxPrinter2012(c.Club, false).CalculateReportMA(c.Club.Name, EIN, "1 Main St", "Boston", "MA", "02108", 1, false,
                    false, false, false, false, false, "0", "0", "0", new Hashtable(), c.Residents, out f3, out k1s);
                java.io.ByteArrayOutputStream os = Output();
                new PDF2012(c.Club).GenerateMA(f3, k1s, ref os);

                // Cover, 10 return pages, appendix B and 3 pages per partner.
                Pdf pdf = new Pdf(os);
                // 1 + 10 + 1 + 2 × 3 = 18. Bob's schedule starts at page 13 and Ann's at page 16,
                // 3 pages later.
                Assert.Equal(18, pdf.Pages);
                Type g = typeof(PDF2012);
                pdf.At(2, "Test Club", Location(g, "ma", "p1_club_name"));
                pdf.At(13, "Bob Ray", Location(g, "ma", "k1p1_name"));
                pdf.At(16, "Ann Lee", Location(g, "ma", "k1p1_name"));
            }
        }

        [Fact]
        public void Maryland2012_ReturnPartnerRowsAndSchedules() {
            using (TestClub c = new TestClub(2012)) {
                ReportTaxPrinter2012.C510MD i510;
                new ReportTaxPrinter2012(c.Club, false).CalculateReportMD(c.Club.Name, EIN, "1 Main St", "Annapolis", "MD", "21401", new DateTime(2012, 1, 1),
                    false, 1, false, false, "555-1234", "1", false, "0", "0", new Hashtable(), c.Residents, out i510);
                java.io.ByteArrayOutputStream os = Output();
                // Both member IDs are passed as the partners.
                new PDF2012(c.Club).GenerateMD(true, true, new ArrayList { c.Ann.ID, c.Bob.ID }, i510, ref os);

                // Cover, 3 return pages (the last one lists the partners) and 2 pages per partner.
                Pdf pdf = new Pdf(os);
                // 1 + 3 + 2 × 2 = 8. Page 4 is the last return page with the partner rows, and
                // page 5 is Bob's first schedule page.
                Assert.Equal(8, pdf.Pages);
                Type g = typeof(PDF2012);
                pdf.At(2, "Test Club", Location(g, "md", "p1_club_name"));
                float[] row = Location(g, "md", "b_name");
                pdf.At(4, "Bob Ray", row);
                // On Maryland's list each row sits lower than the one before by b_step plus
                // b_step_shift, both y values from the table.
                pdf.At(4, "Ann Lee", new float[] { row[0], row[1] - Location(g, "md", "b_step")[1] - Location(g, "md", "b_step_shift")[1] });
                pdf.At(5, "Bob Ray", Location(g, "md", "k1_member_name"));
            }
        }

        [Fact]
        public void Minnesota2012_ReturnAndPartnerSchedules() {
            using (TestClub c = new TestClub(2012)) {
                ReportTaxPrinter2012.CM3MN m3;
                ArrayList k1s;
                new ReportTaxPrinter2012(c.Club, false).CalculateReportMN(c.Club.Name, EIN, "1 Main St", "St Paul", "MN", "55101", new DateTime(2012, 1, 1),
                    "", "1234567", false, false, false, "0", "0", new Hashtable(), out m3, out k1s);
                java.io.ByteArrayOutputStream os = Output();
                new PDF2012(c.Club).GenerateMN(m3, k1s, ref os);

                // Cover, 2 return pages and 2 pages per partner; Minnesota prints at fixed places.
                Pdf pdf = new Pdf(os);
                // 1 + 2 + 2 × 2 = 7: Bob's pages are 4 and 5, and Ann's are 6 and 7.
                Assert.Equal(7, pdf.Pages);
                Assert.True(pdf.On(2, "Test Club") && pdf.On(4, "Bob Ray") && pdf.On(6, "Ann Lee"), pdf.Dump());
            }
        }

        [Fact]
        public void NewJersey2012_ReturnScheduleAAndPartnerSchedules() {
            using (TestClub c = new TestClub(2012)) {
                ReportTaxPrinter2012.C1065NJ i1065;
                ArrayList k1s;
                // The New Jersey codes: 1 resident, 2 nonresident filing with the club.
                Hashtable residents = new Hashtable();
                // Ann is a resident and Bob a nonresident, so their schedules print RI and NR at
                // k1_res_status.
                residents[c.Ann.ID] = "1";
                residents[c.Bob.ID] = "2";
                new ReportTaxPrinter2012(c.Club, false).CalculateReportNJ(c.Club.Name, EIN, "1 Main St", "Trenton", "NJ", "08608", new DateTime(2012, 1, 1), 1,
                    false, false, false, true, "0", "0", "0", "0", "", "", "", new Hashtable(), residents, out i1065, out k1s);
                java.io.ByteArrayOutputStream os = Output();
                new PDF2012(c.Club).GenerateNJ(i1065, k1s, ref os);

                // Cover, the return, Schedule A (turned a quarter, on a landscape page), its
                // totals page, the 2 pages of NJ-1065 Part 100 and one schedule per partner.
                Pdf pdf = new Pdf(os);
                // 1 + 1 + 1 + 1 + 2 + 2 = 8. Schedule A's rows on page 3 are checked with On
                // rather than at table places. Bob's schedule is page 7 and Ann's is page 8.
                Assert.Equal(8, pdf.Pages);
                Type g = typeof(PDF2012);
                Assert.True(pdf.On(3, "Bob Ray") && pdf.On(3, "Ann Lee"), pdf.Dump());
                pdf.At(5, "Test Club", Location(g, "nj", "p100_club_name"));
                pdf.At(7, "Bob Ray", Location(g, "nj", "k1_name"));
                pdf.At(7, "NR", Location(g, "nj", "k1_res_status"));
                pdf.At(8, "RI", Location(g, "nj", "k1_res_status"));
            }
        }

        /// <summary>
        /// The generators' own fallbacks: an unchecked return (null) leaves the extension page
        /// alone; a location table at C:\co.tlv (a file of that name in the working folder on
        /// Linux) replaces the embedded one, and a field missing from it prints at the page origin.
        /// </summary>
        [Fact]
        public void UncheckedReturnAndMissingField() {
            using (TestClub c = new TestClub(2012)) {
                ReportTaxPrinter2012.C106CO i106 = Colorado(c);
                PDF2012 generator = new PDF2012(c.Club);

                java.io.ByteArrayOutputStream os = Output();
                // Passing null leaves the extension page as the only page.
                generator.GenerateCO(null, ref os);
                Assert.Equal(1, new Pdf(os).Pages);

                string table = "C:\\co.tlv";
                List<string> lines = new List<string>();
                // The file table is the embedded Colorado one without its club_name line. The
                // trailing space in the filter keeps lines whose keys only begin with club_name.
                using (StreamReader r = new StreamReader(typeof(PDF2012).Assembly.GetManifestResourceStream(typeof(PDF2012).Namespace + ".IRSForms.CO.co.tlv"))) {
                    string line;
                    while ((line = r.ReadLine()) != null)
                        if (!line.StartsWith("club_name "))
                            lines.Add(line);
                }
                // This overwrites any file already there. The finally block deletes it, so later
                // Colorado runs use the embedded table again.
                File.WriteAllLines(table, lines);
                try {
                    os = Output();
                    generator.GenerateCO(i106, ref os);
                    Pdf pdf = new Pdf(os);
                    // With club_name missing, the name is expected at x 0 and baseline 0: its Left
                    // within 1.5 of 0 and its box reaching down to 0.
                    pdf.At(2, "Test Club", new float[] { 0, 0 });
                    // A key still in the file table prints where the embedded table places it.
                    pdf.At(2, "12-3456789", Location(typeof(PDF2012), "co", "club_ein"));
                } finally {
                    File.Delete(table);
                }
            }
        }

        /// <summary>
        /// Indiana's partner schedules of 2008 and 2012 split the partner's share at its decimal
        /// point also where the culture writes a decimal comma: Bob's 75% prints as 75 and 00.
        /// </summary>
        [Fact]
        public void Indiana_ShareUnderADecimalCommaCulture() {
            // The thread culture is saved and restored in finally, so later tests on this thread
            // keep their own culture.
            CultureInfo culture = CultureInfo.CurrentCulture;
            // Under de-DE, 75 reads as 75,00 with a comma, and the schedules must still print 75
            // and 00 in their two fields.
            System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try {
                using (TestClub c = new TestClub(2008)) {
                    ReportTaxPrinter2008.C65IN i65;
                    ArrayList k1s;
                    new ReportTaxPrinter2008(c.Club, false).CalculateReportIN(c.Club.Name, EIN, "1 Main St", "Indianapolis", "IN", "46204", new DateTime(2008, 1, 1), 1,
                        false, false, false, false, false, "0", "555-1234", "Marion", "IN", "", new Hashtable(), c.Residents, out i65, out k1s);
                    java.io.ByteArrayOutputStream os = Output();
                    new PDF2008(c.Club).GenerateIN(i65, k1s, ref os);
                    Pdf pdf = new Pdf(os);
                    // The whole part is right-aligned at k1_percentage_int, and the decimals start
                    // at k1_percentage_float.
                    pdf.At(3, "75", Location(typeof(PDF2008), "in", "k1_percentage_int"), true);
                    pdf.At(3, "00", Location(typeof(PDF2008), "in", "k1_percentage_float"));
                }
                using (TestClub c = new TestClub(2012)) {
                    ReportTaxPrinter2012.C65IN i65;
                    ArrayList k1s;
                    new ReportTaxPrinter2012(c.Club, false).CalculateReportIN(c.Club.Name, EIN, "1 Main St", "Indianapolis", "IN", "46204", new DateTime(2012, 1, 1), 1,
                        false, false, false, false, false, "0", "555-1234", "Marion", "IN", "", new Hashtable(), c.Residents, out i65, out k1s);
                    java.io.ByteArrayOutputStream os = Output();
                    new PDF2012(c.Club).GenerateIN(i65, k1s, ref os);
                    Pdf pdf = new Pdf(os);
                    pdf.At(3, "75", Location(typeof(PDF2012), "in", "k1_percentage_int"), true);
                    pdf.At(3, "00", Location(typeof(PDF2012), "in", "k1_percentage_float"));
                }
            } finally {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
