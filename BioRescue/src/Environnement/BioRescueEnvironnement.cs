/*
 * Resolves the application's data directories and help file from the user settings XML at
 * ParamUserFile. Each result is cached in a static field whose empty value means it has not been
 * read yet. Every directory property calls DirectoryGet on first use, and that call may write a
 * default path back into the file, so reading a property can modify it. GetScoreText builds the
 * seven labels of an analysis score scale from BioRescueString resources.
 */
using System;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using RMTools;

namespace BioRescue.Environnement 
{
	public class BioRescueEnvironnement
	{//static
		#region Methodes&modifie&
		#region Chemin des donnés	
		/// <summary>
		/// Empty until InfoDirectory is first read; the value then stays cached for the life of the
		/// process.
		/// </summary>
		static string sInfoDirectory=string.Empty;
		/// <summary>
		/// Chemin du fichier de paramètres de l'utilisateur
		/// </summary>
		static string sParamUserFile=Application.StartupPath+"\\User\\UserParamBiorescue.xml";
		/// <summary>
		/// Ecriture du chemin du fichier de paramètres de l'utilisateur
		/// </summary>
		static public string ParamUserFile
		{
			// A new path only affects lookups made after it is set. Directories that are already
			// cached keep the values read from the previous file.
			set{sParamUserFile=value;}
			get{return sParamUserFile;}
		}

		#region Accés directories
		/// <summary>
		/// Reads the attribute named _sDirectory on /Application/Directory. When the attribute is
		/// absent or empty, it builds StartupPath\_sDefault\BioRescue\, stores that path and saves
		/// the file; for example, "Son" gives StartupPath\Son\BioRescue\. Otherwise the stored
		/// value is returned unchanged. The file must load and contain that element, or Load or the
		/// Attributes access throws.
		/// </summary>
		static string DirectoryGet(string _sDirectory,string _sDefault)
		{
			string sFilenameDir=string.Empty;
			XmlDocument pXmlDocDir=new XmlDocument();
			pXmlDocDir.Load(ParamUserFile);

			XmlNode pXmlNodeDir =pXmlDocDir.SelectSingleNode("/Application/Directory");
			XmlAttribute pXmlAttributeDir;
			if (pXmlNodeDir.Attributes[_sDirectory]==null)
			{
				pXmlAttributeDir=pXmlDocDir.CreateAttribute(_sDirectory);
				sFilenameDir=Application.StartupPath+"\\"+_sDefault+"\\BioRescue\\";
				pXmlAttributeDir.Value=sFilenameDir;
				pXmlNodeDir.Attributes.Append(pXmlAttributeDir);
				pXmlDocDir.Save(ParamUserFile);
			}
			else
			{
				if(pXmlNodeDir.Attributes[_sDirectory].Value==string.Empty)
				{
					sFilenameDir=Application.StartupPath+"\\"+_sDefault+"\\BioRescue\\";
					pXmlNodeDir.Attributes[_sDirectory].Value=sFilenameDir;
					pXmlDocDir.Save(ParamUserFile);
				}
				else sFilenameDir=pXmlNodeDir.Attributes[_sDirectory].Value;
			}
			return sFilenameDir;
		}

		#region Help
		static string sHelpFile=string.Empty;
		static string sHelpDirectory=string.Empty;
		static public string HelpDirectory 
		{			
			get			
			{
				if(sHelpDirectory==string.Empty)
				{
					sHelpDirectory=DirectoryGet("HelpDirectory","Help");
				}
				return sHelpDirectory;
			}
		}
		static public string HelpFile 
		{
			get			
			{
				if(sHelpFile==string.Empty)
				{
					XmlDocument pXmlDocFile =new XmlDocument();
					pXmlDocFile.Load(ParamUserFile);
					XmlNode pXmlNodeFile =pXmlDocFile.SelectSingleNode("/Application");
					sHelpFile = RMTools.XML.GetNodeAttributeDefault(pXmlNodeFile, "HelpFile", "BioRescue.chm");				
				}
				// The help file name is cached, but it is joined with HelpDirectory on every call.
				return Path.Combine(HelpDirectory,sHelpFile);
			}
		}
		#endregion
		#region Son
		static string sSoundDirectory=string.Empty;
		static public string SoundDirectory 
		{
			get			
			{
				if(sSoundDirectory==string.Empty)
				{
					sSoundDirectory=DirectoryGet("SoundDirectory","Son");
				}
				return sSoundDirectory;
			}
		}
		#endregion
		#region Video
		static string sVideoDirectory=string.Empty;
		static public string VideoDirectory 
		{
			get			
			{
				if(sVideoDirectory==string.Empty)
				{
					sVideoDirectory=DirectoryGet("VideoDirectory","Video");
				}
				return sVideoDirectory;
			}
		}
		#endregion
		#region 3D
		static string sD3DDirectory=string.Empty;
		static public string D3DDirectory 
		{
			get			
			{
				if(sD3DDirectory==string.Empty)
				{
					sD3DDirectory=DirectoryGet("D3DDirectory","D3D");
				}
				return sD3DDirectory;
			}
		}
		#endregion

		#region Info
		static string sPrintDirectory=string.Empty;
		static public string InfoDirectory 
		{
			get			
			{
				if(sInfoDirectory==string.Empty)
				{
					sInfoDirectory=DirectoryGet("InfoDirectory","Info");
				}
				return sInfoDirectory;
			}
		}
		#endregion

		#region Image
		static string sImageDirectory=string.Empty;
		static public string ImageDirectory 
		{
			get			
			{
				if(sImageDirectory==string.Empty)
				{
					sImageDirectory=DirectoryGet("ImageDirectory","Image");
				}
				return sImageDirectory;
			}
		}
		#endregion
		#region Print
		static public string PrintDirectory 
		{
			get			
			{
				if(sPrintDirectory==string.Empty)
				{
					sPrintDirectory=DirectoryGet("PrintDirectory","Edition");
				}
				return sPrintDirectory;
			}
		}
		#endregion
		#endregion

        #region Scores
        #region Récupère les scores pour une analyse
        /// <summary>
        /// Entries 0, 1 and 6 come from fixed resources. Entries 2 to 5 are the first four lines of
        /// the resource named MSG_Score plus the analysis id (180 gives MSG_Score180), or of
        /// MSG_ScoreDefault when that lookup yields null. Blank lines are dropped before indexing.
        /// If fewer than four lines remain, the indexing throws; any extra lines are ignored.
        /// </summary>
        static public string[] GetScoreText(int _iIdAnal)
        {
            string[] sScoreText = new string[7];
            string sScore;
            string[] sScoreLignes;
            sScoreText[0] = BioRescueString.MSG_ScoreNone.Trim();
            sScoreText[1] = BioRescueString.MSG_ScoreDefault_0.Trim();
            sScoreText[6] = BioRescueString.MSG_ScoreDefault_5.Trim();
            sScore = BioRescueString.ResourceManager.GetString("MSG_Score" + _iIdAnal);
            if (sScore == null) sScoreLignes = BioRescueString.MSG_ScoreDefault.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            else sScoreLignes = sScore.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            sScoreText[2] = sScoreLignes[0].Trim();
            sScoreText[3] = sScoreLignes[1].Trim();
            sScoreText[4] = sScoreLignes[2].Trim();
            sScoreText[5] = sScoreLignes[3].Trim();
            return (sScoreText);
        }
        #endregion
        #endregion
        #endregion
        #endregion
    }
	#region Enumeration
	/// <summary>
	/// Répertoires de données
	/// </summary>
	public enum Dir
	{
		/// <summary>
		/// Seven members, naming the same seven directories that the properties above expose.
		/// </summary>
		Info, Sound, Image, Video, D3D, Help, Print
	}
	#endregion
}
