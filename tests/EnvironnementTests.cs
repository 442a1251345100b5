/*
 * Checks how BioRescueEnvironnement reads data folders from a user settings XML file and picks the
 * score level texts for an analysis. The first test points the static ParamUserFile at a temporary
 * file, reads the folder properties, then reloads the file to see that empty or absent folders
 * were written back. The second test compares the text array of a known analysis with the one for
 * an unknown analysis.
 */
using System;
using System.IO;
using System.Xml;
using BioRescue.Environnement;
using Xunit;

namespace BioRescue.Tests
{
    public class EnvironnementTests
    {
        [Fact]
        public void DataFolders_AreReadFromTheSettingsFile_AndAMissingOneIsWrittenBack()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            // VideoDirectory is given, SoundDirectory is empty and ImageDirectory is absent, so
            // one file covers a set value, an empty one and a missing attribute.
            File.WriteAllText(file, "<Application><Directory VideoDirectory=\"/data/Video/\" SoundDirectory=\"\"/></Application>");
            // ParamUserFile is static and shared with the rest of the program, so its value is
            // kept here and put back on the last line.
            string programFile = BioRescueEnvironnement.ParamUserFile;
            BioRescueEnvironnement.ParamUserFile = file;

            Assert.Equal("/data/Video/", BioRescueEnvironnement.VideoDirectory);
            string son = BioRescueEnvironnement.SoundDirectory;
            string image = BioRescueEnvironnement.ImageDirectory;
            Assert.EndsWith("\\Son\\BioRescue\\", son);
            Assert.EndsWith("\\Image\\BioRescue\\", image);

            // The file is reloaded only after the property reads, and it must then hold the very
            // folders those reads returned.
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            XmlNode dir = doc.SelectSingleNode("/Application/Directory");
            Assert.Equal(son, dir.Attributes["SoundDirectory"].Value);
            Assert.Equal(image, dir.Attributes["ImageDirectory"].Value);
            Assert.EndsWith("BioRescue.chm", BioRescueEnvironnement.HelpFile);
            BioRescueEnvironnement.ParamUserFile = programFile;
        }

        [Fact]
        public void GetScoreText_GivesTheAnalysisOwnLevels_OrTheDefaultOnes()
        {
            string[] own = BioRescueEnvironnement.GetScoreText(BioRescue.Constante.BioRescueConst.ANAL_PELOTE);
            // 9999 is used as an analysis with no levels of its own, so the default texts must
            // come back.
            string[] texts = BioRescueEnvironnement.GetScoreText(9999);
            Assert.Equal(7, texts.Length);
            Assert.All(texts, t => Assert.False(string.IsNullOrEmpty(t)));
            Assert.Equal(BioRescueString.MSG_ScoreNone.Trim(), texts[0]);
            Assert.Equal(BioRescueString.MSG_ScoreDefault.Split('\n')[3].Trim(), texts[5]);
            Assert.Equal(BioRescueString.MSG_Score20.Split('\n')[0].Trim(), own[2]);
            Assert.Equal(BioRescueString.MSG_Score20.Split('\n')[3].Trim(), own[5]);
            Assert.NotEqual(texts[2], own[2]);
        }
    }
}
