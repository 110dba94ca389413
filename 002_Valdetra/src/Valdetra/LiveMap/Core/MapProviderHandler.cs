/*
 * Holds per-provider map settings and moves them to and from an INI file: access keys, a secondary
 * key, and the name, URL and bounding box of two custom tile sources. MapProviderHandler keeps one
 * MapProviderEditFormInfo per provider id, built by Init in id order; lookups and updates index
 * that list directly by id. LoadFromInIFile resets and reads every entry, SaveToIniFile writes
 * each back, and the Update methods change entries in memory and recompute their activation
 * status. ProviderNameFromId and ProviderIdFromName translate between ids and names.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using GMap.NET.MapProviders;
using Valdetra.Common.Helpers;


namespace Valdetra.LiveMap.Core
{
    /// <summary>
    /// Settings for one provider; which fields matter depends on the id: keyed providers use the
    /// keys, and the two custom sources use the name, URL and bounds.
    /// </summary>
    public class MapProviderEditFormInfo
    {
        public enum ActiveStatus { NotActivated, PartialActivated, Activated, AlwaysAvailable };

        public int iMapProviderID;
        public string sActivationKey;
        public string sSecondaryKey;//only for HereCode
        public string sDisplayName;
        public string sUrl;
        /// <summary>
        /// Holds an ActiveStatus value cast to int, or -1 after construction or Reset until Read or
        /// an update sets it.
        /// </summary>
        public int iStatus;
        /// <summary>
        /// Bounding box of a custom source; all zeros means no area, which IsAreaDefined reports as
        /// false.
        /// </summary>
        public double dTop;
        public double dLeft;
        public double dBottom;
        public double dRight;

        public MapProviderEditFormInfo(int mapprovider)
        {
            iMapProviderID = mapprovider;
            sActivationKey = string.Empty;
            sSecondaryKey = string.Empty;
            sDisplayName = String.Empty;
            sUrl = String.Empty;
            iStatus = -1;
            dTop = 0;
            dLeft = 0;
            dBottom = 0;
            dRight = 0;
        }

        /// <summary>
        /// Copies field by field; strings are immutable, so the copy is independent of other.
        /// </summary>
        public MapProviderEditFormInfo(MapProviderEditFormInfo other)
        {
            iMapProviderID =  other.iMapProviderID;
            sActivationKey = other.sActivationKey;
            sSecondaryKey = other.sSecondaryKey;
            sDisplayName = other.sDisplayName;
            sUrl = other.sUrl;
            iStatus = other.iStatus;
            dTop = other.dTop;
            dLeft = other.dLeft;
            dBottom = other.dBottom;
            dRight = other.dRight;
        }

        /// <summary>
        /// Clears every field except the id, returning the entry to its constructed state.
        /// </summary>
        public void Reset()
        {
            sActivationKey = string.Empty;
            sSecondaryKey = string.Empty;
            sDisplayName = String.Empty;
            sUrl = String.Empty;
            iStatus = -1;
            dTop = 0;
            dLeft = 0;
            dBottom = 0;
            dRight = 0;
        }

        /// <summary>
        /// True only when the id is zero or less and the key, name or URL is missing; any positive
        /// id is never empty, whatever its fields hold. Example: id 0 with a key but a blank URL is
        /// empty.
        /// </summary>
        public bool IsEmpty()
        {
            return (iMapProviderID <= 0) 
                && (string.IsNullOrEmpty(sActivationKey)
                  || (string.IsNullOrEmpty(sDisplayName) || string.IsNullOrEmpty(sUrl)));
        }

        /// <summary>
        /// Writes only what the id uses. Keyed providers store their key under ProviderKeys, with
        /// the name from ProviderNameFromId as the INI key. The two custom sources write Name, Url
        /// and Bounds to their own sections. Ids without a case, such as MapTiler, write nothing.
        /// </summary>
        public void Write(IniFile inifile)
        {
            string instancename = MapProviderHandler.ProviderNameFromId(iMapProviderID);
            switch (iMapProviderID)
            {
                case (int)GMapForm.ProviderID.Google:
                case (int)GMapForm.ProviderID.Bing:
                case (int)GMapForm.ProviderID.Usgs:
                case (int)GMapForm.ProviderID.MapBox:
                case (int)GMapForm.ProviderID.ArcGIS:
                case (int)GMapForm.ProviderID.HereCode:
                    inifile.Write(instancename, this.sActivationKey, "ProviderKeys");
                    break;
                case (int)GMapForm.ProviderID.Here:
                    inifile.Write(instancename, this.sActivationKey, "ProviderKeys");
                    // Here stores its key under HereAPI and the secondary key under HereCode, the
                    // same two entries Read fetches.
                    inifile.Write(MapProviderHandler.ProviderNameFromId((int)GMapForm.ProviderID.HereCode), this.sSecondaryKey, "ProviderKeys");
                    break;
                case (int)GMapForm.ProviderID.Configurable:
                case (int)GMapForm.ProviderID.Configurable2:
                    string section = (iMapProviderID == (int)GMapForm.ProviderID.Configurable)?"CustomMapProvider0" : "CustomMapProvider1";
                    inifile.Write("Name", this.sDisplayName, section);
                    inifile.Write("Url", this.sUrl, section);
                    // Bounds are stored as top,left,bottom,right; Read splits on commas in that
                    // order. Both Format and Double.Parse use the invariant culture, whose
                    // decimal point is no comma.
                    string sbounds = string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", this.dTop, this.dLeft, this.dBottom, this.dRight);
                    inifile.Write("Bounds", sbounds, section);
                    break;
                default:
                    break;
            }
       }

        /// <summary>
        /// Resets first so that fields not read for this id stay blank, then fills the id's fields
        /// and derives iStatus. Keyed providers are Activated when they have a key; Google falls
        /// back to PartialActivated; Bing, ArcGIS, MapTiler and the custom sources with a URL are
        /// AlwaysAvailable. Ids without a case, such as HereCode, keep status -1.
        /// </summary>
        public void Read(IniFile inifile)
        {
            string instancename = MapProviderHandler.ProviderNameFromId(iMapProviderID);
            this.Reset();
            switch (iMapProviderID)
            {
                case (int)GMapForm.ProviderID.Google:
                    this.sActivationKey = inifile.Read("Google", "ProviderKeys");
                    iStatus = (this.sActivationKey.Length > 0) ? (int)ActiveStatus.Activated : (int)ActiveStatus.PartialActivated;
                    break;
                case (int)GMapForm.ProviderID.Bing:
                    this.sActivationKey = inifile.Read("Bing", "ProviderKeys");
                    iStatus = (int)ActiveStatus.AlwaysAvailable;
                    break;
                case (int)GMapForm.ProviderID.Usgs:
                    this.sActivationKey = "<USGS_API_KEY>";
                    iStatus = (this.sActivationKey.Length > 0) ? (int)ActiveStatus.Activated : (int)ActiveStatus.NotActivated;                    
                    break;
                case (int)GMapForm.ProviderID.Configurable:
                    this.sDisplayName = inifile.Read("Name", "CustomMapProvider0");
                    this.sUrl = inifile.Read("Url", "CustomMapProvider0");
                    string sbounds1 = inifile.Read("Bounds", "CustomMapProvider0");
                    // Blank bounds leave the box at zero. A value with fewer than four parts makes
                    // the indexing throw, and a non-numeric part makes Double.Parse throw.
                    if (!string.IsNullOrWhiteSpace(sbounds1))
                    {
                        string[] v1 = sbounds1.Split(new char[] { ',' });
                        this.dTop = Double.Parse(v1[0], CultureInfo.InvariantCulture);
                        this.dLeft = Double.Parse(v1[1], CultureInfo.InvariantCulture);
                        this.dBottom = Double.Parse(v1[2], CultureInfo.InvariantCulture);
                        this.dRight = Double.Parse(v1[3], CultureInfo.InvariantCulture);
                    }
                    iStatus = (this.sUrl.Length > 0) ? (int)ActiveStatus.AlwaysAvailable : (int)ActiveStatus.NotActivated;
                    break;

                case (int)GMapForm.ProviderID.Configurable2:
                    this.sDisplayName = inifile.Read("Name", "CustomMapProvider1");
                    this.sUrl = inifile.Read("Url", "CustomMapProvider1");
                    string sbounds2 = inifile.Read("Bounds", "CustomMapProvider1");
                    if (!string.IsNullOrWhiteSpace(sbounds2))
                    {
                        string[] v2 = sbounds2.Split(new char[] { ',' });
                        this.dTop = Double.Parse(v2[0], CultureInfo.InvariantCulture);
                        this.dLeft = Double.Parse(v2[1], CultureInfo.InvariantCulture);
                        this.dBottom = Double.Parse(v2[2], CultureInfo.InvariantCulture);
                        this.dRight = Double.Parse(v2[3], CultureInfo.InvariantCulture);
                    }
                    iStatus = (this.sUrl.Length > 0) ? (int)ActiveStatus.AlwaysAvailable : (int)ActiveStatus.NotActivated;
                    break;

                 case (int)GMapForm.ProviderID.Here:
                    this.sActivationKey = inifile.Read("HereAPI", "ProviderKeys");
                    this.sSecondaryKey = inifile.Read("HereCode", "ProviderKeys");
                    iStatus = (this.sActivationKey.Length > 0) ? (int)ActiveStatus.Activated : (int)ActiveStatus.NotActivated;
                    break;
                case (int)GMapForm.ProviderID.MapBox:
                    this.sActivationKey = inifile.Read("MapBox", "ProviderKeys");
                    iStatus = (this.sActivationKey.Length > 0) ? (int)ActiveStatus.Activated : (int)ActiveStatus.NotActivated;
                    break;
                case (int)GMapForm.ProviderID.ArcGIS:
                    this.sActivationKey = inifile.Read("ArcGIS", "ProviderKeys");
                    iStatus = (int)ActiveStatus.AlwaysAvailable;
                    break;
                case (int)GMapForm.ProviderID.MapTiler:
                    this.sActivationKey = inifile.Read("Usgs", "ProviderKeys");
                    iStatus = (int)ActiveStatus.AlwaysAvailable;
                    break;
            }
        }

        /// <summary>
        /// True when both height and width are nonzero; for example, top 10 and bottom 10 give
        /// false whatever left and right are.
        /// </summary>
        public bool IsAreaDefined()
        {
            return (dTop != dBottom && dLeft != dRight);
        }
    }


    /// <summary>
    /// Owns the list of provider settings and the selected provider id, and handles INI persistence
    /// for all of them.
    /// </summary>
    public class MapProviderHandler 
    {

        public MapProviderHandler()
        {
        }


        /// <summary>
        /// Null until Init runs; afterwards it holds one entry per id from Google through
        /// Configurable2.
        /// </summary>
        public List<MapProviderEditFormInfo> MapProviderInfo;
        /// <summary>
        /// Id of the selected provider; -1 means none, and CurrentMapProviderInfo then returns
        /// null.
        /// </summary>
        public int m_iCurrentProvider = -1;

        /// <summary>
        /// Builds the list only once; a later call leaves existing entries and their values
        /// untouched.
        /// </summary>
        public void Init()
        {
            if (this.MapProviderInfo == null)
            {
                this.MapProviderInfo = new List<MapProviderEditFormInfo>();
                for (int i = (int)GMapForm.ProviderID.Google; i <= (int)GMapForm.ProviderID.Configurable2; i++)
                {
                    this.MapProviderInfo.Add(new MapProviderEditFormInfo(i));
                }
            }
        }

        /// <summary>
        /// Deep-copies other's entries after clearing Init's defaults, so the new list holds
        /// exactly other's entries. m_iCurrentProvider is not copied and stays -1.
        /// </summary>
        public MapProviderHandler(MapProviderHandler other)
        {
            if (this.MapProviderInfo == null)
            {
                Init();
            }

            this.MapProviderInfo.Clear();

            foreach (MapProviderEditFormInfo mpefi in other.MapProviderInfo)
            {
                MapProviderInfo.Add(new MapProviderEditFormInfo(mpefi));
            }
        }

        public bool IsCurrentProviderCustomizable()
        {
            return (m_iCurrentProvider == (int)GMapForm.ProviderID.Configurable || m_iCurrentProvider == (int)GMapForm.ProviderID.Configurable2);
        }

        public MapProviderEditFormInfo CurrentMapProviderInfo()
        {
            return GetMapProvider(this.m_iCurrentProvider);
        }

        /// <summary>
        /// Returns null rather than throwing for a negative or out-of-range id, or before Init.
        /// </summary>
        public MapProviderEditFormInfo GetMapProvider(int mapproviderid)
        {
            if (MapProviderInfo != null && mapproviderid >= 0 && mapproviderid < MapProviderInfo.Count)
            {
                return MapProviderInfo[mapproviderid];
            }
            return null;
        }

        /// <summary>
        /// Overwrites the key, name and URL. Status is recomputed unless the entry is
        /// AlwaysAvailable: it becomes Activated if either the URL or the key is non-empty.
        /// Example: a NotActivated entry given only a URL becomes Activated. Unlike GetMapProvider,
        /// this throws before Init because the list is null.
        /// </summary>
        public virtual bool UpdateMapProviderInfo(int index, string _displayname, string _url, string _providerkey)
        {
            bool res = false;
            if (index >= 0 && index < this.MapProviderInfo.Count)
            {
                this.MapProviderInfo[index].sActivationKey = _providerkey;
                this.MapProviderInfo[index].sDisplayName = _displayname;
                this.MapProviderInfo[index].sUrl = _url;
                if (this.MapProviderInfo[index].iStatus != (int)MapProviderEditFormInfo.ActiveStatus.AlwaysAvailable)
                {
                    this.MapProviderInfo[index].iStatus = (!string.IsNullOrEmpty(_url) || !string.IsNullOrEmpty(_providerkey)) ? (int)MapProviderEditFormInfo.ActiveStatus.Activated : (int)MapProviderEditFormInfo.ActiveStatus.NotActivated;
                }
                res = true;
            }
            return res;
        }

        /// <summary>
        /// Bounds are set only when the base update succeeded, so an invalid index changes nothing.
        /// </summary>
        public virtual bool UpdateMapProviderInfo(int index, string _displayname, string _url, string _providerkey, double dTop, double dLeft, double dBottom, double dRight)
        {
            bool res = UpdateMapProviderInfo(index, _displayname, _url, _providerkey);
            if (res)
            {
                MapProviderInfo[index].dLeft = dLeft;
                MapProviderInfo[index].dRight = dRight;
                MapProviderInfo[index].dBottom = dBottom;
                MapProviderInfo[index].dTop = dTop;
            }
            return res;
        }


        /// <summary>
        /// With m_iCurrentProvider at -1 the range check fails and false is returned.
        /// </summary>
        public virtual bool UpdateCurrentMapProvider(string _displayname, string _url, string _providerkey)
        {
            return UpdateMapProviderInfo(m_iCurrentProvider, _displayname, _url, _providerkey);
        }

        public virtual bool UpdateCurrentMapProvider(string _displayname, string _url, string _providerkey, double dTop, double dLeft, double dBottom, double dRight)
        {
            return UpdateMapProviderInfo(m_iCurrentProvider, _displayname, _url, _providerkey,
                                     dTop, dLeft, dBottom, dRight);
        }


        /// <summary>
        /// Requires Init first; each entry writes its own keys or section, in list order.
        /// </summary>
        public void SaveToIniFile(string pathToIniFile)
        {
            IniFile ini = new IniFile(pathToIniFile);

            foreach (MapProviderEditFormInfo mpefi in MapProviderInfo)
            {
                mpefi.Write(ini);
            }
        }

        /// <summary>
        /// Only refreshes the entries that already exist; the list must have been created by Init.
        /// </summary>
        public void LoadFromInIFile(string pathToIniFile)
        {
            IniFile ini = new IniFile(pathToIniFile);

            for (int i = 0; i < MapProviderInfo.Count; i++)
            {
                MapProviderInfo[i].Reset();
                MapProviderInfo[i].Read(ini);
            }
        }

        /// <summary>
        /// Tests substrings in a fixed order, and the first match wins. The exact name HereCode maps
        /// to HereCode, while any other name containing Here (HereAPI) maps to Here. Null, empty or
        /// unrecognised names give HereCode. Example: "1-Custom" passes the first four tests
        /// without a match and returns Configurable2.
        /// </summary>
        public static int ProviderIdFromName(string name)
        {
            GMapForm.ProviderID ret = GMapForm.ProviderID.HereCode;

            if (!string.IsNullOrEmpty(name))
            {
                if (name.Contains("Google"))
                {
                    ret = GMapForm.ProviderID.Google;
                }
                else if (name.Contains("Bing"))
                {
                    ret = GMapForm.ProviderID.Bing;
                }
                else if (name.Contains("MapTiler"))
                {
                    ret = GMapForm.ProviderID.MapTiler;
                }
                else if (name.Contains("0-Custom"))
                {
                    ret = GMapForm.ProviderID.Configurable;
                }
                else if (name.Contains("1-Custom"))
                {
                    ret = GMapForm.ProviderID.Configurable2;
                }
                else if (name.Equals("HereCode"))
                {
                    ret = GMapForm.ProviderID.HereCode;
                }
                else if (name.Contains("Here"))
                {
                    ret = GMapForm.ProviderID.Here;
                }
                else if (name.Contains("MapBox"))
                {
                    ret = GMapForm.ProviderID.MapBox;
                }
                else if (name.Contains("ArcGIS"))
                {
                    ret = GMapForm.ProviderID.ArcGIS;
                }
                else if (name.Contains("Usgs") || name.Contains("USGS"))
                {
                    ret = GMapForm.ProviderID.Usgs;
                }
            }
            return (int)ret;
        }

        /// <summary>
        /// Gives the name Write uses as an INI key for an id; ids without a case give an empty
        /// string.
        /// </summary>
        public static string ProviderNameFromId(int id)
        {
            string ret = String.Empty;

            switch ((GMapForm.ProviderID)id)
            {
                case GMapForm.ProviderID.Google:
                   ret = "Google";
                    break;
                case GMapForm.ProviderID.Bing:
                    ret = "Bing";
                    break;
                case GMapForm.ProviderID.MapTiler:
                    ret = "MapTiler";
                    break;
                case GMapForm.ProviderID.Configurable:
                    ret = "0-Custom";
                    break;
                case GMapForm.ProviderID.Configurable2:
                    ret = "1-Custom";
                    break;
                case GMapForm.ProviderID.Here:
                    ret = "HereAPI";
                    break;
                case GMapForm.ProviderID.MapBox:
                    ret = "MapBox";
                    break;
                case GMapForm.ProviderID.ArcGIS:
                    ret = "ArcGIS";
                    break;
                case GMapForm.ProviderID.HereCode:
                    ret = "HereCode";
                    break;
                case GMapForm.ProviderID.Usgs:
                    ret = "USGS-beta";
                    break;
            }
            return ret;
        }
    }

}
