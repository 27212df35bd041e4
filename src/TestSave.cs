/*
 * Writes a save file holding one command that switches on the mission's success or failure
 * trigger, chosen by victory. It fills FileHandler's FileArray, then calls WriteFile.
 */
using System.Collections.Generic;

namespace CampaignGenerator
{
    public class TestSave : FileHandler
    {
        public TestSave(string savefile, bool victory) : base(savefile)
        {
            string lose = "{mission{Helpers{triggers{\"tasks/failure\"{on}}}}}";
            string win = "{mission{Helpers{triggers{\"tasks/success\"{on}}}}}";
            List<string> commandlist = new List<string>();
            if (victory)
            {
                commandlist.Add(win);
            }
            else
            {
                commandlist.Add(lose);
            }
            FileArray = commandlist;
            WriteFile();
        }
    }
}
