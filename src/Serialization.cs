/*
 * Saves and loads whole object graphs with BinaryFormatter, one graph per file. Serialize
 * overwrites an existing file, while Deserialize reports failure by logging, showing a message box
 * and returning null rather than throwing.
 */
using System;
using System.Windows.Forms;

namespace CampaignGenerator
{
    public class Serialization
    {
        public static void Serialize(string filename, object toSerialize)
        {
            using (System.IO.Stream stream = System.IO.File.Open(filename, System.IO.FileMode.Create))
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                formatter.Serialize(stream, toSerialize);
            }
        }
        /// <summary>
        /// Any error, from a missing file to a type that no longer matches the stored data, lands
        /// in the catch; callers must check for null before casting the result.
        /// </summary>
        public static object Deserialize(string filename)
        {
            try
            {
                using (System.IO.Stream stream = System.IO.File.Open(filename, System.IO.FileMode.Open))
                {
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    return formatter.Deserialize(stream);
                }
            }
            catch (Exception exp)
            {
                Logger.WriteToLog("Error:" + exp.Message);
                MessageBox.Show("Unable to load campaign data from " + filename + ". It may be necessary exit the program and delete " + filename + ".", "Deserialization Error", MessageBoxButtons.OK);
            }
            return null;
        }
    }
}
