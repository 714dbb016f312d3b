using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Client.Tests
{
    public class SettingsTests
    {
        const string A = "PAb_About/Anchor/Window/";
        const string G = "PAG_AskGM/Anchor/Window/";

        static string[] Shwin(string window)
        {
            return LoginTests.Join(new[] { "click PCh_Chat/Anchor/Window/b1" }, LoginTests.Chat("/sys shwin " + window + " on"));
        }

        // In the settings that `shwin` opens, a lower quality is told in the bulletin board, and
        // so are + at the highest and - at the lowest; the options, the players seen and moving by
        // touch are kept in PlayerPrefs and shown again after a restart, where moving by touch is in
        // effect from the start: the joystick's arrow key moves no one before the settings are opened
        // (from the help menu). Both show the contacts; the settings' forum button opens its address.
        // Its mail button shows the unread welcome mail and opens the mail; 切换账号 goes back to the
        // login, where a wrong password is told (密码错误) as at the start, and from where the account
        // enters the world as another character (another role id in the settings), and 退出游戏 ends
        // the program.
        [Fact]
        public void SettingsAreThereAgainAfterARestart()
        {
            using Harness h = new Harness().StartServer();
            string[] s = LoginTests.Screens(h.Play(LoginTests.Join(LoginTests.EnterWorld("sys001", "设置"), Shwin("PAb_About"), new[]
            {
                "click " + A + "xianshi/b6/b+", "screen", "click " + A + "xianshi/b6/b-", "click " + A + "xianshi/b1", "click " + A + "xianshi/b3",
                "click " + A + "xianshi/b4", "click " + A + "xianshi/b5", "click " + A + "xianshi/b2/b-", "click " + A + "setting/b7/t_type2", "screen",
                "click " + A + "lv0/bqiut", "wait 1",
            })));
            Assert.Contains("画面质量已是最高", Harness.Window(s[0], "PBB_BulletinBoard"));
            Assert.Contains("画面质量已改变", Harness.Window(s[1], "PBB_BulletinBoard"));
            string[] again = LoginTests.Screens(h.Play(LoginTests.Join(new[] { "wait 3", "click PLo_Login/Anchor_Login/Window/choose/b2",
                "click PLo_Login/Anchor_Login/Window/denglu/b3", "wait 3", "click PCP_CharSelect/Anchor_right/Window/$b_ok", "wait 3", "key RightArrow" },
                Shwin("PH2_HelpPanel"), new[] { "click PH2_HelpPanel/Anchor/Window/b_help/b6", "screen", "click " + A + "about/b2",
                "click " + A + "xianshi/b6/b-", "click " + A + "xianshi/b6/b-", "click " + A + "xianshi/b6/b-", "screen",
                "click " + A + "about/b1", "wait 1", "screen", "click " + A + "about/b4_i", "wait 3", "click PLo_Login/Anchor_Login/Window/choose/b2",
                "type PLo_Login/Anchor_Login/Window/denglu/PasswdInput/ss2 abc999", "click PLo_Login/Anchor_Login/Window/denglu/b3", "wait 1", "screen",
                "type PLo_Login/Anchor_Login/Window/denglu/PasswdInput/ss2 abc123", "click PLo_Login/Anchor_Login/Window/denglu/b3", "wait 3", "click " + LoginTests.List + "it2", "wait 1" }, LoginTests.ChooseXianYi,
                LoginTests.Named("另一"), new[] { "click " + LoginTests.List + "it2", "click PCP_CharSelect/Anchor_right/Window/$b_ok", "wait 3" }, Shwin("PAb_About"),
                new[] { "screen", "click " + A + "about/b3_a", "screen" })));
            Assert.Equal((0, 0), WorldTests.Position(h, "sys001"));
            Assert.Contains("OpenURL http://127.0.0.1/bbs", h.Log);
            foreach (string line in new[] { "l4  label  微信：local_weixin", "l5  label  QQ群：123456", "l6/rt0  label  论坛：http://127.0.0.1/bbs" })
                Assert.Contains(line, Harness.Window(again[0], "PH2_HelpPanel"));
            foreach (string line in new[] { "xianshi/b1  checkbox  [x]", "xianshi/b3  checkbox  [ ]", "xianshi/b4  checkbox  [x]",
                "xianshi/b5  checkbox  [x]", "xianshi/b6  checkbox  [ ] 中", "xianshi/b2/l1  label  25", "setting/b7/t_type1  checkbox  [ ]",
                "setting/b7/t_type2  checkbox  [x]", "setting/l10  label  123456", "setting/l11  label  local_weixin" })
            {
                Assert.Contains(line, Harness.Window(s[1], "PAb_About"));
                Assert.Contains(line, Harness.Window(again[0], "PAb_About"));
            }
            Assert.Contains("xianshi/b6  checkbox  [ ] 极低", Harness.Window(again[1], "PAb_About"));
            Assert.Contains("画面质量已是最低", Harness.Window(again[1], "PBB_BulletinBoard"));
            Assert.Contains("about/b1  button  1", Harness.Window(again[0], "PAb_About"));
            Assert.Contains("lv2/rl4/rt0  label  欢迎来到仙界", Harness.Window(again[2], "PMa_Mail"));
            Assert.Contains("rl1/rt0  label  密码错误", Harness.Window(again[3], "PBB_BulletinBoard"));
            Assert.NotNull(Harness.Window(again[3], "PLo_Login"));
            string role = Regex.Match(Harness.Window(again[0], "PAb_About"), @"setting/l7  label  (\d+)").Groups[1].Value;
            Assert.Matches(@"setting/l7  label  (?!" + role + @"\n)\d+\n", Harness.Window(again[4], "PAb_About"));
            Assert.Equal(5, again.Length);
        }

        // From the settings' GM button, a question of the bug type goes to the GM service; the
        // list page shows it, and a click on it shows its title and text.
        [Fact]
        public void AQuestionAskedIsInTheList()
        {
            using Harness h = new Harness().StartServer();
            string config = Path.Combine(h.Assets, "StreamingAssets", "DataAndroid", "config.ab", "data", "client_config.json");
            File.WriteAllText(config, Regex.Replace(File.ReadAllText(config), @"127\.0\.0\.1:\d+", "127.0.0.1:" + h.HttpPort));
            const string Item = G + "inquries/sv/ExUIGrid/ExUIDragPanelContents/lv1/it1";
            string[] s = LoginTests.Screens(h.Play(LoginTests.Join(LoginTests.EnterWorld("gmq001", "提问"), Shwin("PAb_About"), new[]
            {
                "click " + A + "about/b7", "wait 1", "click " + G + "question/b2", "wait 1", "screen",
                "type " + G + "question/Input1/ss1 无法登录", "type " + G + "question/Input2/ss1 昨天起进不去", "click " + G + "question/b2", "wait 1", "screen",
                "click " + G + "lv1/t_chakan", "wait 1", "click " + Item, "wait 1", "screen",
            })));
            Assert.Contains("问题提交失败", Harness.Window(s[0], "PBB_BulletinBoard"));
            Assert.Contains("问题已提交", Harness.Window(s[1], "PBB_BulletinBoard"));
            string list = Harness.Window(s[2], "PAG_AskGM");
            Assert.Contains("inquries/l5  label  1/10", list);
            Assert.Contains(Item + "  button  无法登录", list);
            Assert.Contains("inquries/rl1/rt0  label  无法登录", list);
            Assert.Contains("inquries/rl2/rt0  label  昨天起进不去", list);
        }

        // The Player runs in this process, so that the scene music's source can be read: the
        // login scene (map 0) plays its music, the world's map its own, faded in to the music volume.
        [Fact]
        public void EachScenePlaysItsMusic()
        {
            using Harness h = new Harness().StartServer();
            List<string> heard = new List<string>();
            string[] commands = LoginTests.Join(new[] { "wait 3", "screen" }, LoginTests.EnterWorld("mus001", "音乐"), new[] { "wait 2", "screen" });
            EngineLoop.Reset();
            ForgetSingletons();
            TextReader input = Console.In;
            TextWriter output = Console.Out;
            try
            {
                Console.SetIn(new Listener(commands, () =>
                {
                    AudioSource music = GameObject.Find("AudioMounter/Scene Music").GetComponent<AudioSource>();
                    heard.Add(music.clip?.name + " " + music.volume.ToString("0.00"));
                }));
                Console.SetOut(new StringWriter());
                Program.Main(new[] { "--assets", h.Assets, "--persistent", h.Persistent });
            }
            finally
            {
                Console.SetIn(input);
                Console.SetOut(output);
                EngineLoop.Reset();
                ForgetSingletons();
            }
            Assert.Equal(new[] { "m_denglu 0.70", "m_xianjie 0.70" }, heard);
        }

        // The settings' sliders (a drag, which the Player has not): volumes are clamped to 0..1 and kept; both
        // at 0 pause the listener; after a restart the kept volumes are the ones in effect.
        [Fact]
        public void VolumesAreClampedKeptAndReadAgain()
        {
            EngineLoop.Reset();
            EngineLoop.PersistentDataPath = Path.Combine(Path.GetTempPath(), "client-tests-" + Guid.NewGuid().ToString("N"));
            AudioManager first = new AudioManager();
            first.ChangeAudioVolume(-0.5f);
            first.ChangeSceneMusicVolume(0);
            Assert.True(AudioListener.pause);
            first.ChangeSceneMusicVolume(1.5f);
            Assert.False(AudioListener.pause);
            Assert.Equal(new[] { "0", "1" }, new[] { PlayerPrefs.GetString("T3.AUDIO"), PlayerPrefs.GetString("T3.MUSIC") });
            EngineLoop.Reset();
            AudioManager again = new AudioManager();
            again.InitAudio();
            Assert.Equal(new[] { 0f, 1f }, new[] { again.GetAudioVolume(), again.GetSceneMusicVolume() });
            first.Free();
            again.Free();
            EngineLoop.Reset();
            Directory.Delete(EngineLoop.PersistentDataPath, true);
        }

        // As in a new process: the client's managers of an earlier run are gone.
        static void ForgetSingletons()
        {
            foreach (Type t in typeof(AudioManager).Assembly.GetTypes())
            {
                for (Type b = t.BaseType; b != null; b = b.BaseType)
                {
                    if (b.IsGenericType && !b.ContainsGenericParameters && b.GetGenericTypeDefinition() == typeof(FenteDex.RSingleton<>))
                        b.GetField("_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                }
            }
        }

        // Hands the Player its commands and calls back at each screen.
        sealed class Listener : TextReader
        {
            readonly Queue<string> mLines;
            readonly Action mOnScreen;

            public Listener(IEnumerable<string> lines, Action onScreen)
            {
                mLines = new Queue<string>(lines);
                mOnScreen = onScreen;
            }

            public override string ReadLine()
            {
                if (mLines.Count == 0) return null;
                string line = mLines.Dequeue();
                if (line == "screen") mOnScreen();
                return line;
            }
        }
    }
}
