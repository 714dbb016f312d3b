using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using FenteDex;
using T3Sheets;
using T3StringManager;
using Xunit;
using GS = GameServer;

namespace Client.Tests
{
    /// <summary>
    /// The data, in-process through the real readers: the shipped sheets, strings and phrases
    /// load and are found by the ids that the code, the data and the server stand-in use.
    /// </summary>
    public class DataTests
    {
        static readonly string Data = Path.Combine(Harness.RepoRoot, "Assets", "StreamingAssets", "DataAndroid");

        static byte[] Bytes(string path) { return File.ReadAllBytes(Path.Combine(Data, path)); }

        /// <summary>
        /// Each loader returns false on a file it refuses, so the test fails at that file. The
        /// strings parser is cleared first, so toy keys from another test are gone.
        /// </summary>
        static void LoadShipped()
        {
            SheetManager.GetInstance().Clear();
            Assert.True(Singleton<SheetByteContainer>.GetInstance().LoadSheetBytes(Bytes("sheet.ab/data/sheet.xml")));
            Assert.True(Singleton<SheetIndexManager>.GetInstance().LoadSheetIndex(Bytes("sheet.ab/data/sheet_index.txt")));
            Assert.True(RealSingleton<PhraseSheetManager>.GetInstance().LoadBrick2Phrase(Bytes("sheet.ab/data/brick2phrase.txt")));
            StringManagerParser.instance().Clear();
            StringManagerParser.instance().ParseStaticString(Bytes("lang_cn.ab/data/static_string_cn.txt"));
            StringBuilderEx clauses = new StringBuilderEx(File.ReadAllText(Path.Combine(Harness.RepoRoot, "Assets", "Resources", "phrase_messagecode_system_cn.xml")));
            StringManagerParser.instance().parsePhraseDoc(ref clauses, LangType.cn);
            Singleton<StrMgrEx>.GetInstance().Init(Encoding.UTF8.GetString(Bytes("lang_cn.ab/data/string_cache_ex_cn.xml")));
        }

        /// <summary>
        /// Writes a slot byte, then the 32-bit sheet id, the order in which the server test reads
        /// PHRASE:LEARN bodies. Invert is called before OnLearnPhrase reads the message. A name the
        /// index lacks gives id 0.
        /// </summary>
        static void Learn(byte slot, string phraseSheet)
        {
            ZenraLix.BitMemStream msg = new ZenraLix.BitMemStream();
            uint id = Singleton<SheetIndexManager>.GetInstance().GetID(phraseSheet);
            msg.Serial(ref slot);
            msg.Serial(ref id);
            msg.Invert();
            Singleton<PhraseManager>.GetInstance().OnLearnPhrase(ref msg);
        }

        // Every indexed sheet builds under its id, every sheet that a row names is indexed, every
        // skill level of brick2phrase is a phrase of that skill and level, each role's skills on the
        // server have their rows, a phrase book sent as the server sends it shows real names, and
        // every key that the code names is there.
        [Fact]
        public void TheShippedDataIsFoundByTheIdsThatItsReadersUse()
        {
            LoadShipped();
            SheetIndexManager index = Singleton<SheetIndexManager>.GetInstance();
            // Every indexed name must build a sheet reporting the same id. A name with no sheet
            // makes the ?. give null, which fails the compare with the name as the message.
            foreach (string name in index.Names.ToList())
                Assert.True(SheetManager.GetInstance().GetSheetByName(name)?.sheetID.ID == index.GetID(name), name);
            // Sheet names of these kinds found anywhere in sheet.xml must be indexed, since 0 is
            // the id an unknown name gets.
            Assert.All(Regex.Matches(File.ReadAllText(Path.Combine(Data, "sheet.ab/data/sheet.xml")), @"\w+\.(sitem|dungeon|activity|dgactivity|magic_weapon|item_list|animation_fx_set)\b"), m => Assert.NotEqual(0u, index.GetID(m.Value)));

            // Each line starts with a skill id and a level. For example, a line beginning 101 1
            // must build a phrase that reports skill 101, level 1 and a non-empty name.
            foreach (string line in File.ReadAllLines(Path.Combine(Data, "sheet.ab/data/brick2phrase.txt")))
            {
                string[] cols = line.Split(' ');
                Phrase phrase = new Phrase();
                phrase.BuildPhrase(RealSingleton<PhraseSheetManager>.GetInstance().GetPhraseSheet(int.Parse(cols[0]), int.Parse(cols[1])));
                Assert.True(phrase.GetSkillID() == int.Parse(cols[0]) && phrase.GetSkillLevel() == int.Parse(cols[1]) && phrase.GetSkillInfo().SkillName.Length > 0, line);
            }
            using JsonDocument settings = JsonDocument.Parse(File.ReadAllText(Path.Combine(Harness.RepoRoot, "stubs", "GameServer", "settings.json")));
            // Each skill id listed for a role in the server settings must start some brick2phrase
            // line. The trailing space keeps id 10 from matching a line for 101.
            foreach (JsonProperty role in settings.RootElement.GetProperty("roleSkills").EnumerateObject())
                foreach (JsonElement id in role.Value.EnumerateArray())
                    Assert.Contains(File.ReadAllLines(Path.Combine(Data, "sheet.ab/data/brick2phrase.txt")), l => l.StartsWith(id.GetInt32() + " "));

            PhraseManager book = Singleton<PhraseManager>.GetInstance();
            book.Clear();
            // Slot 2 gets a level-01 sheet and slot 3 a level-00 one. The asserts expect slot 3 to
            // be absent from the learned lookup while the book holds exactly one passive phrase.
            Learn(2, "ws_002_01.sphrase");
            Learn(3, "com_002_00.sphrase");
            Phrase skill = book.GetLearnedPhraseBySlot(2);
            Assert.Equal("裂地斩", skill.GetSkillInfo().SkillName);
            Assert.Null(book.GetLearnedPhraseBySlot(3));
            Assert.Single(book.GetPassivePhraseList());
            string tip = book.GetToolTipText(skill, true);
            Assert.Contains("2级", tip);
            Assert.DoesNotContain("NotExist:", tip + book.GetTooltipTopRightText(skill));
            // With slot 2 learned again at level 02, the shipped data must offer no next level.
            Learn(2, "ws_002_02.sphrase");
            Assert.Null(book.GetNextLevelSkill(book.GetPhraseBySlot(2)));

            // Only calls with a literal key, such as GetStaticStringVal with a quoted key, match
            // these patterns. Keys built at run time are not checked.
            foreach (string file in Directory.GetFiles(Path.Combine(Harness.RepoRoot, "src"), "*.cs", SearchOption.AllDirectories))
            {
                string code = File.ReadAllText(file);
                foreach (Match m in Regex.Matches(code, "Get(StaticStringVal|CClauseStr)\\(\"([^\"]*)\"\\)"))
                {
                    string text = m.Groups[1].Value == "CClauseStr" ? StringManagerParser.instance().GetCClauseStr(m.Groups[2].Value) : StringManagerParser.instance().GetStaticStringVal(m.Groups[2].Value);
                    Assert.False(text.StartsWith("NotExist:"), file + ": " + text);
                }
                foreach (Match m in Regex.Matches(code, "ShowMessage\\(\"([^\"]*)\"\\)"))
                    Assert.True(Singleton<StrMgrEx>.GetInstance().GetStr(m.Groups[1].Value) != null, file + ": " + m.Groups[1].Value);
            }
        }

        // A missing id, name, key or slot takes the callers' own path (null, id 0, the marker); a
        // row that does not parse or names no class gives null, not an exception; a bad file is
        // refused as a whole.
        [Fact]
        public void MissingIdsAndBadDataTakeTheCallersErrorPath()
        {
            SheetManager.GetInstance().Clear();
            // The reader accepts the blank trailing line. The sheets test an unparsable item type,
            // an unknown class and a brick row without cost attributes.
            Assert.True(Singleton<SheetIndexManager>.GetInstance().LoadSheetIndex(Encoding.UTF8.GetBytes("1 a.sitem\n2 b.sitem\n3 c.sbrick\n\n")));
            Assert.True(Singleton<SheetByteContainer>.GetInstance().LoadSheetBytes(Encoding.UTF8.GetBytes(
                "<sheets><sheet name=\"a.sitem\" class=\"ItemSheet\" m_ItemType=\"NoSuchType\"/><sheet name=\"b.sitem\" class=\"NoSuchSheet\"/>" +
                "<sheet name=\"c.sbrick\" class=\"BrickSheet\" ID=\"7\" Level=\"1\"/></sheets>")));
            // Each of these lookups gives null rather than throwing: a.sitem's item type does not
            // parse, b.sitem's class does not exist and 99 is not indexed.
            Assert.Null(SheetManager.GetInstance().GetItemSheet(1));
            Assert.Null(SheetManager.GetInstance().GetSheetByID(2));
            Assert.Null(SheetManager.GetInstance().GetSheetByID(99));
            Assert.Null(SheetManager.GetInstance().GetItemSheet("nothing.sitem"));
            Assert.Equal(0u, Singleton<SheetIndexManager>.GetInstance().GetID("nothing.sitem"));
            Assert.Empty(SheetManager.GetInstance().GetBrickSheet(3).CostType);

            // One bad line, unfinished XML or this brick2phrase file each make the whole load
            // return false. After the refused file, no phrase sheet exists for 101 level 1.
            Assert.False(Singleton<SheetIndexManager>.GetInstance().LoadSheetIndex(Encoding.UTF8.GetBytes("1 a.sitem\nx\n")));
            Assert.False(Singleton<SheetByteContainer>.GetInstance().LoadSheetBytes(Encoding.UTF8.GetBytes("<sheets><sheet")));
            Assert.False(RealSingleton<PhraseSheetManager>.GetInstance().LoadBrick2Phrase(Encoding.UTF8.GetBytes("101 1\n")));
            Assert.Null(RealSingleton<PhraseSheetManager>.GetInstance().GetPhraseSheet(101, 1));

            StringManagerParser strings = StringManagerParser.instance();
            strings.Clear();
            // Lines starting with // are skipped and the text sits in brackets after the key.
            // Backslash-n becomes a newline and backslash-bracket a bracket, so A reads one,
            // newline, two ] three.
            strings.ParseStaticString(Encoding.UTF8.GetBytes("// comment\nA [one\\ntwo \\] three]\nmoney(fixed) [铜钱]"));
            Assert.Equal("one\ntwo ] three", strings.GetStaticStringVal("A"));
            Assert.Equal("铜钱", strings.GetStaticStringVal("money(fixed)"));
            // A missing key comes back as NotExist: plus the key, the marker that the first test
            // searches for.
            Assert.Equal("NotExist:B", strings.GetStaticStringVal("B"));
            Assert.Equal("NotExist:C", strings.GetCClauseStr("C"));

            PhraseManager book = Singleton<PhraseManager>.GetInstance();
            book.Clear();
            // The name is not indexed, so id 0 is learned. The slot then holds a phrase without
            // skill info, the learned lookup skips it and its tooltip is empty.
            Learn(1, "nothing.sphrase");
            Assert.Null(book.GetPhraseBySlot(1).GetSkillInfo());
            Assert.Null(book.GetLearnedPhraseBySlot(1));
            Assert.Equal(string.Empty, book.GetToolTipText(book.GetPhraseBySlot(1), true));
        }

        // The server stand-in sends the role's phrase book at enter-world (slot 0 xp, 1 common attack,
        // 2 a skill, 3 a passive, taught at level 1 since a new character has the level it asks) by
        // the ids of the shipped sheets.
        [Fact]
        public void TheServerSendsThePhraseBookAtEnterWorld()
        {
            using Harness h = new Harness().StartServer();
            GS.MsgNames names = new GS.MsgNames(Path.Combine(Data, "config.ab", "data", "msg.xml"));
            // The password is sent as the server's own hash. Registration answers 1, and the login
            // JSON's first value holds |-separated hex words that the login frame sends as 32-bit
            // numbers.
            string http = "http://127.0.0.1:" + h.HttpPort, pwd = GS.Accounts.Hash("datatest", "secret1");
            using HttpClient web = new HttpClient();
            Assert.Equal("1", web.GetStringAsync(http + "/passport?cmd=register&account=datatest&passwd=" + pwd).Result);
            string[] token = JsonDocument.Parse(web.GetStringAsync(http + "/login?lv=1&user=datatest&pwd=" + pwd).Result)
                .RootElement.GetProperty("values")[0].GetString().Split('|');
            using TcpClient tcp = new TcpClient("127.0.0.1", h.GamePort);
            NetworkStream net = tcp.GetStream();
            // A read that waits over five seconds throws, so a missing reply fails the test
            // instead of hanging it.
            tcp.ReceiveTimeout = 5000;
            // A frame is a 4-byte big-endian payload length, then the payload.
            void Send(System.Action<GS.BitWriter> write) { GS.BitWriter w = new GS.BitWriter(); write(w); byte[] p = w.ToArray(); byte[] n = new byte[4]; BinaryPrimitives.WriteInt32BigEndian(n, p.Length); net.Write(n); net.Write(p); }
            // A named message is a type-6 frame with a true flag and the 2-bit value 1, then an
            // inner buffer holding the name's code and the fields.
            void Generic(string name, System.Action<GS.BitWriter> fields) { GS.BitWriter inner = new GS.BitWriter(); names.Write(inner, name); fields(inner); Send(w => { w.U8(6); w.Bool(true); w.Bits(1, 2); w.Buffer(inner.ToArray()); }); }
            (string, GS.BitReader) Next() { byte[] n = new byte[4]; net.ReadExactly(n); byte[] p = new byte[BinaryPrimitives.ReadInt32BigEndian(n)]; net.ReadExactly(p); GS.BitReader r = new GS.BitReader(p);
                // A frame of another type returns (null, null), which Until passes over.
                if (r.U8() != 6) return (null, null); r.Bool(); r.Bits(2); GS.BitReader i = new GS.BitReader(r.Buffer()); return (names.Read(i), i); }
            (string, GS.BitReader) Until(string name) { for (;;) { var m = Next(); if (m.Item1 == name || m.Item1 == "STRING:MSG_KEY") return m; } }

            Send(w => { w.U8(2); foreach (string t in token) w.U32(System.Convert.ToUInt32(t, 16)); w.String("datatest"); w.String("cn"); w.U32(0); w.U16(1); });
            Until("CONNECTION:USER_CHARS");
            Generic("CONNECTION:CREATE_CHAR", w => { w.U32(0); w.Unicode("数据测试"); w.S32(0); w.U32(0); w.U32(0); w.U64(0); w.U64((ulong)Common.ERole.WuSheng); w.U64(0);
                w.U32(0); w.S32(0); w.U8(0); w.Bits(0, 3); w.S32(0); w.S32(0); w.S32(0); w.U32(0); });
            Until("CONNECTION:USER_CHARS");
            MemoryStream start = new MemoryStream();
            ProtoBuf.Serializer.Serialize(start, new ZentaRix.PBStartPlayRequest { char_slot = 0 });
            Send(w => { w.U8(3); w.U32((uint)ZentaRix.EDalrotecMessageId.MSG_StartPlay_Request); w.U32(1); w.Buffer(start.ToArray()); });
            Send(w => { w.U8(3); w.U32((uint)ZentaRix.EDalrotecMessageId.MSG_SceneReady_Request); w.U32(2); w.Buffer(new byte[0]); });
            Dictionary<byte, uint> book = new Dictionary<byte, uint>();
            // Collects slot and sheet id until four distinct slots have arrived. A later message
            // for the same slot overwrites the earlier one.
            while (book.Count < 4) { GS.BitReader r = Until("PHRASE:LEARN").Item2; book[r.U8()] = r.U32(); }
            LoadShipped();
            SheetIndexManager index = Singleton<SheetIndexManager>.GetInstance();
            // Sorted by slot number. Slot 3 arrives at level 01 here, where the first test learns
            // the level-00 sheet.
            Assert.Equal(new[] { "com_001_00.sphrase", "ws_001_01.sphrase", "ws_002_01.sphrase", "com_002_01.sphrase" }, book.OrderBy(p => p.Key).Select(p => index.GetName(p.Value)));
        }
    }
}
