using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using CampaignGenerator;

namespace CampaignGenerator.Tests
{
    /// <summary>
    /// Points the program's Settings.xml at the game stand-in (stubs/game/folder) and a save folder
    /// of the tests' own, with the program's folder as the mod folder, and clears any campaign left
    /// by an earlier test.
    /// </summary>
    public static class TestGame
    {
        public static readonly string GameFolder = Path.GetFullPath(Path.Combine(frmMain.startupPath, "../../../../../stubs/game/folder"));
        public static readonly string SaveFolder = Path.Combine(frmMain.startupPath, "testsave");
        public static readonly string MissionFolder = Path.Combine(frmMain.startupPath, "resource/map");

        /// <summary>
        /// The stand-in's play command on the mission the program wrote.
        /// </summary>
        public static void Play(bool win)
        {
            string exe = Path.Combine(frmMain.startupPath, "GameStandIn.exe");
            int exitCode = AppDomain.CurrentDomain.ExecuteAssembly(exe, new[] { "play", MissionFolder, SaveFolder, win ? "win" : "lose" });
            if (exitCode != 0)
                throw new InvalidOperationException("play failed: " + exitCode);
        }

        public static void Prepare()
        {
            Campaign.random = new Random(1);
            if (!File.Exists(frmMain.startupPath + "/map/sample/m1/map"))
            {
                FileHandlerPak.ExtractAllMaps(GameFolder + "/resource/maps.pak", frmMain.startupPath + "/");
                FileHandlerPak.ExtractIcons(GameFolder + "/resource/interface.pak", frmMain.startupPath + "/");
            }
            Settings settings = new Settings(frmMain.xmlPath + "\\Settings.xml");
            settings.GameFolder = GameFolder;
            settings.Modfolder = frmMain.startupPath;
            settings.Savefolder = SaveFolder;
            settings.Save(frmMain.xmlPath + "\\Settings.xml");
            foreach (string folder in new[] { frmMain.startupPath + "/Save", SaveFolder })
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            Directory.CreateDirectory(SaveFolder);
            // The mission folder ships with the program data; only the last test's mission goes.
            if (Directory.Exists(MissionFolder))
                foreach (string file in Directory.GetFiles(MissionFolder))
                    File.Delete(file);
        }
    }

    /// <summary>
    /// The main window with its messages recorded and answered, and its folder dialog answered.
    /// </summary>
    public class TestMain : frmMain
    {
        public List<string> Messages = new List<string>();
        public DialogResult Answer = DialogResult.Yes;
        public string Folder;

        protected override DialogResult ShowMessage(string text, string caption, MessageBoxButtons buttons)
        {
            Messages.Add(text);
            return buttons == MessageBoxButtons.YesNo ? Answer : DialogResult.OK;
        }

        protected override string AskFolder(string description)
        {
            return Folder;
        }
    }

    /// <summary>
    /// Closes the message boxes that the program's own code opens, recording their captions, and
    /// answers its other dialogs with the given action. With Yes set, a box that asks is answered
    /// Yes.
    /// </summary>
    public sealed class DialogCloser : IDisposable
    {
        public readonly List<string> Captions = new List<string>();
        public bool Yes;
        private readonly Timer _timer = new Timer();

        public DialogCloser(Action<Form> answer = null)
        {
            _timer.Interval = 50;
            _timer.Tick += delegate
            {
                foreach (Form form in new List<Form>(EnumerateForms()))
                {
                    if (form.GetType().Name.Contains("MessageBox"))
                    {
                        Captions.Add(form.Text);
                        if (Yes)
                            form.DialogResult = DialogResult.Yes;
                        form.Close();
                    }
                    else if (answer != null && form.Modal)
                    {
                        answer(form);
                    }
                }
            };
            _timer.Start();
        }

        private static IEnumerable<Form> EnumerateForms()
        {
            foreach (Form form in Application.OpenForms)
                yield return form;
        }

        public void Dispose()
        {
            _timer.Dispose();
        }
    }
}
