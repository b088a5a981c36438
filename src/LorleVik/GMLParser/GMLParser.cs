/*
 * Imports parcel data from GML land and building registry files into database tables. ParseFiles
 * first empties the import tables. For each file it then loads the XML and, for every
 * EGB_DzialkaEwidencyjna element, saves a community, a parcel and its land-use classes. After that
 * it saves ownership shares and possession shares, together with subject addresses and
 * participation rows. References between features are xlink:href values: a reference is matched
 * against @gml:id directly, or cut to a 36-character local id and matched against egb:lokalnyId.
 * The fields document, root and xmlNamespaceManager hold the current file. The cwd field is set
 * while the parcel is built and is read when its participations are saved, so getParcel must run
 * before the participation methods for the same parcel.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Data;
using System.IO;
using TalvaVo.DBManager;
using TalvaVo.Events;
using System.Globalization;

namespace LorleVik.GMLParser
{
    /// <summary>
    /// Every private lookup reads the fields root and xmlNamespaceManager. These are only valid
    /// after initializeXmlDocument has loaded a file, and each new file replaces them.
    /// </summary>
    public class GMLParser
    {
        /// <summary>
        /// Raised by onProgress. Every subscriber receives the same ProgressChangeEventArgs
        /// instance each time.
        /// </summary>
        public event TalvaVo.Events.ProgressChangeEventHandler GMLImportProgressChange;
        /// <summary>
        /// One args object is mutated and reused for every event, so a handler that keeps a
        /// reference will later see newer values. Its ProgressValue also serves as the running
        /// progress counter for ParseFiles and Parse.
        /// </summary>
        private ProgressChangeEventArgs progress;
        /// <summary>
        /// ParseFiles processes these paths in array order, one document at a time.
        /// </summary>
        private string[] gmlFiles;
        private XmlDocument document;
        /// <summary>
        /// The gml:FeatureCollection element of the current file. Every query starts from it with a
        /// relative "gml:featureMember/..." path.
        /// </summary>
        private XmlNode root;
        /// <summary>
        /// Binds the gml, egb, xlink and bt prefixes used in all XPath strings. It is rebuilt for
        /// each document because it is tied to that document's NameTable.
        /// </summary>
        private XmlNamespaceManager xmlNamespaceManager;
        /// <summary>
        /// Runs the SQL in this class and is handed to every record object (Parcel, Address and the
        /// others), which save themselves through it.
        /// </summary>
        private IDBMBaseManager baseManager;

        /// <summary>
        /// Only stores the arguments. No file is read and no table is touched until ParseFiles
        /// runs.
        /// </summary>
        public GMLParser(IDBMBaseManager baseManager, string[] gmlFiles)
        {
            this.gmlFiles = gmlFiles;
            this.baseManager = baseManager;
            progress = new ProgressChangeEventArgs(100);
        }
        /// <summary>
        /// Wywołaj zdarzenie progress
        /// </summary>
        private void onProgress(int val, string info)
        {
            // The values are stored even when nothing is subscribed, because Parse and ParseFiles
            // read ProgressValue back as their running position.
            progress.ProgressValue = val;
            progress.ProgressInfo = info;
            // Raising is skipped when there are no subscribers, since invoking a null delegate
            // would throw.
            if (GMLImportProgressChange != null)
                GMLImportProgressChange(this, progress);
        }

        #region get parcel attribute functions
        /// <summary>
        /// Splits the parcel identifier by fixed positions. For example, "141201_1.0001.12/3" gives
        /// "14", "12", "011" (from "01_1" with the underscore removed), "0001" and "12/3". Index 8
        /// and index 13 are skipped as separators. An id shorter than 13 characters makes Substring
        /// throw ArgumentOutOfRangeException, which the InvalidInputGMLException handler in Parse
        /// does not catch.
        /// </summary>
        private string[] getTerytInfo(string terytNr)
        {
            string[] terytResult = new string[5];
            terytResult[0] = terytNr.Substring(0, 2);
            terytResult[1] = terytNr.Substring(2, 2);
            terytResult[2] = terytNr.Substring(4, 4).Replace("_", "");
            // Starts at index 9, so the character at index 8 between the unit part and the
            // district part is dropped.
            terytResult[3] = terytNr.Substring(9, 4);
            terytResult[4] = terytNr.Substring(14);

            return terytResult;
        }

        /// <summary>
        /// Turns an xlink reference into the local id used in egb:lokalnyId, namely the 36
        /// characters after the first underscore. For example, "X_" followed by 36 characters
        /// yields those 36 characters. An empty id or a null node returns an empty string, which
        /// later matches no lokalnyId.
        /// </summary>
        private string getSimpleId(string id, XmlNode node)
        {
            if (id == string.Empty || node == null)
                return string.Empty;
            // The node must have an egb:idIIP/egb:EGB_IdentyfikatorIIP/egb:przestrzenNazw child.
            // Otherwise SelectSingleNode returns null and reading InnerText throws
            // NullReferenceException.
            string namespaceValue = node.SelectSingleNode("egb:idIIP/egb:EGB_IdentyfikatorIIP/egb:przestrzenNazw", xmlNamespaceManager).InnerText;
            // With no underscore, IndexOf returns -1 and the slice starts at index 0. Fewer than
            // 36 characters after the start makes Substring throw.
            int indexSeparator = id.IndexOf("_");
            string simpleId = id.Substring(indexSeparator + 1, 36);
            return simpleId;
        }

        /// <summary>
        /// Must run before any lookup in this class. It replaces the document, the namespace
        /// manager and root for the next file.
        /// </summary>
        private void initializeXmlDocument(string gmlFile)
        {
            document = new XmlDocument();
            document.Load(gmlFile);
            xmlNamespaceManager = new XmlNamespaceManager(document.NameTable);
            xmlNamespaceManager.AddNamespace("gml", "http://www.opengis.net/gml/3.2");
            // XPath matches namespace URIs exactly, so if a file declares egb with a different
            // URI, every egb: query returns nothing and each field reads as empty.
            xmlNamespaceManager.AddNamespace("egb", "ewidencjaGruntowIBudynkow:1.0");
            xmlNamespaceManager.AddNamespace("xlink", "http://www.w3.org/1999/xlink");
            xmlNamespaceManager.AddNamespace("bt", "urn:gugik:specyfikacje:gmlas:modelPodstawowy:1.0");
            // Null when the document element is not a gml:FeatureCollection in this namespace.
            // Later root.SelectNodes calls would then throw.
            root = document.SelectSingleNode("gml:FeatureCollection", xmlNamespaceManager);
        }

        /// <summary>
        /// The first 13 characters of the parcel id, for example "141201_1.0001", select the
        /// EGB_ObrebEwidencyjny element by egb:idObrebu. Returns an empty string when no such
        /// district or name exists.
        /// </summary>
        private string getCommunityName(string terytNr)
        {
            string communityTerytNr = terytNr.Substring(0, 13);
            XmlNode communityNode = root.SelectSingleNode("gml:featureMember/egb:EGB_ObrebEwidencyjny[egb:idObrebu='" + communityTerytNr + "']", xmlNamespaceManager);
            string communityName = getNodeFieldValue(communityNode, "egb:nazwaWlasna");
            return communityName;
        }

        /// <summary>
        /// The first 8 characters of the parcel identifier select the registry unit
        /// (EGB_JednostkaEwidencyjna). A name that is found gets a trailing space and an empty one
        /// is returned as is.
        /// </summary>
        private string getMunicipalityName(string terytNr)
        {
            // For example, "141201_1.0001.12/3" gives "141201_1", which is compared to
            // egb:idJednostkiEwid.
            string municipalityTerytNr = terytNr.Substring(0, 8);

            XmlNode jedNode = root.SelectSingleNode("gml:featureMember/egb:EGB_JednostkaEwidencyjna[egb:idJednostkiEwid='" + municipalityTerytNr + "']", xmlNamespaceManager);

            string municipalityName = getNodeFieldValue(jedNode, "egb:nazwaWlasna");
            if (municipalityName != string.Empty)
                return municipalityName + " ";
            return municipalityName;
        }

        /// <summary>
        /// Follows the parcel's egb:JRG2 reference to its EGB_JednostkaRejestrowaGruntow and
        /// returns that unit's number with the first 14 characters removed. Returns an empty string
        /// when the parcel has no reference or the unit is absent.
        /// </summary>
        private string getLandRegisterNr(XmlNode parcelNode)
        {
            string landRegisterId = getNodeFieldValue(parcelNode, "egb:JRG2/@xlink:href");
            landRegisterId = getSimpleId(landRegisterId, parcelNode);
            // The "/../.." steps climb from the matching EGB_IdentyfikatorIIP through egb:idIIP
            // back to the feature itself, so fields are read from the feature. The same pattern is
            // used for every lokalnyId lookup below.
            XmlNode landRegisterNode = root.SelectSingleNode("gml:featureMember/egb:EGB_JednostkaRejestrowaGruntow/egb:idIIP/egb:EGB_IdentyfikatorIIP[egb:lokalnyId='" + landRegisterId + "']/../..", xmlNamespaceManager);
            string landRegisterNr = getNodeFieldValue(landRegisterNode, "egb:idJednostkiRejestrowej");
            // Substring(14) drops the prefix that repeats the district. For example,
            // "141201_1.0001.G12" becomes "G12". A non-empty value shorter than 14 characters
            // would throw.
            if (landRegisterNr != string.Empty)
                landRegisterNr = landRegisterNr.Substring(14);
            return landRegisterNr;
        }

        /// <summary>
        /// All three lookups are always run, and the two other calls also set the cwd field as a
        /// side effect that later share records read. The result is the register group from
        /// getOwnershipCdGrpRej.
        /// </summary>
        private string getOwnershipCd(XmlNode parcelNode)
        {
            // The two calls whose results are discarded run only for their effect on cwd. Wlad
            // runs first, so the "WL" that RodzPrawa may set overrides the "WD" set by Wlad.
            string ownershipCd = getOwnershipCdGrpRej(parcelNode);
            getOwnershipCdWlad(parcelNode);
            getOwnershipCdRodzPrawa(parcelNode);
            return ownershipCd;
        }

        //(grupaRejestrowa)
        private string getOwnershipCdGrpRej(XmlNode parcelNode)
        {
            string landRegisterId = getNodeFieldValue(parcelNode, "egb:JRG2/@xlink:href");
            landRegisterId = getSimpleId(landRegisterId, parcelNode);
            XmlNode landRegisterNode = root.SelectSingleNode("gml:featureMember/egb:EGB_JednostkaRejestrowaGruntow/egb:idIIP/egb:EGB_IdentyfikatorIIP[egb:lokalnyId='" + landRegisterId + "']/../..", xmlNamespaceManager);
            string ownershipCd = getNodeFieldValue(landRegisterNode, "egb:grupaRejestrowa");
            return ownershipCd;
        }

        //(rodzajWladania)
        private string getOwnershipCdWlad(XmlNode parcelNode)
        {
            string landRegisterId = getNodeFieldValue(parcelNode, "egb:JRG2/@xlink:href");
            XmlNode udzial = root.SelectSingleNode("gml:featureMember/egb:EGB_UdzialWeWladaniu/egb:przedmiotUdzialuWladania[@xlink:href='" + landRegisterId + "']/..", xmlNamespaceManager);
            string ownershipCd = getNodeFieldValue(udzial, "egb:rodzajWladania");
            if (ownershipCd != string.Empty)
            {
                cwd = "WD";
            } else
            {
                cwd = "WL";
            }
                return ownershipCd;
        }

        //(rodzajPrawa)
        private string getOwnershipCdRodzPrawa(XmlNode parcelNode)
        {
            string landRegisterId = getNodeFieldValue(parcelNode, "egb:JRG2/@xlink:href");
            XmlNode udzial = root.SelectSingleNode("gml:featureMember/egb:EGB_UdzialWeWlasnosci/egb:przedmiotUdzialuWlasnosci[@xlink:href='" + landRegisterId + "']/..", xmlNamespaceManager);
            string ownershipCd = getNodeFieldValue(udzial, "egb:rodzajPrawa");
            // Only the values "1" and "2" change cwd, to "WL". Any other value, or no share at
            // all, leaves the value chosen by getOwnershipCdWlad.
            if (ownershipCd != string.Empty && ( ownershipCd == "1" || ownershipCd == "2"))
            {
                cwd = "WL";
            }
            return ownershipCd;
        }

        private string getNodeFieldValue(XmlNode node, string xpath)
        {
            string result = string.Empty;
            if (node == null)
                return result;

            XmlNode fieldNode = node.SelectSingleNode(xpath, xmlNamespaceManager);
            if (fieldNode != null)
                result = fieldNode.InnerText;
            return result;
        }

        #endregion

        /// <summary>
        /// Builds one ParcelLandUse for each egb:klasouzytek child of the parcel. A class code that
        /// is not in F_SOIL_QUALITY_DIC is replaced by an empty string instead of dropping the
        /// entry. Nothing is saved here; Parse saves the returned list.
        /// </summary>
        private List<ParcelLandUse> getParcelLandUse(XmlNode parcelNode, int parcelIntNum)
        {
            List<ParcelLandUse> result = new List<ParcelLandUse>();

            XmlNodeList parcelNodes = parcelNode.SelectNodes("egb:klasouzytek", xmlNamespaceManager);
            foreach (XmlNode klaNode in parcelNodes)
            {
                String elementLabel = "egb:EGB_Klasouzytek/";
                string OFU = getNodeFieldValue(klaNode, elementLabel + "egb:OFU");
                string OZU = getNodeFieldValue(klaNode, elementLabel + "egb:OZU");
                string OZK = getNodeFieldValue(klaNode, elementLabel + "egb:OZK");
                float powierzchnia;
                // The invariant culture accepts "12.5" as 12.5. A value such as "12,5" or a
                // missing value fails TryParse, which leaves powierzchnia at 0.
                float.TryParse(getNodeFieldValue(klaNode, elementLabel + "egb:powierzchnia"), NumberStyles.Float, CultureInfo.InvariantCulture, out powierzchnia);
                // An entry is skipped only when OFU and OZU are both empty. If either one is
                // present, the entry is kept, even with an empty OZK.
                if (!(string.IsNullOrEmpty(OFU) && string.IsNullOrEmpty(OZU)))
                {
                    // Single quotes are doubled so the class code can sit inside the SQL literal.
                    using IDataReader reader = baseManager.Connection.ExecuteReader("SELECT SOIL_QUALITY_CD FROM F_SOIL_QUALITY_DIC WHERE SOIL_QUALITY_CD = '" + OZK.Replace("'", "''") + "';");
                    // A row means the class code exists in the dictionary, so OZK is kept. With no
                    // row the land use is stored with an empty class code. The reader is disposed
                    // by the using declaration at the end of each loop pass.
                    if(reader.Read())
                    {
                        ParcelLandUse landUse = new ParcelLandUse(baseManager, parcelIntNum, OFU, OZU, OZK, powierzchnia);
                        result.Add(landUse);
                    } else
                    {
                        ParcelLandUse landUse = new ParcelLandUse(baseManager, parcelIntNum, OFU, OZU, "", powierzchnia);
                        result.Add(landUse);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Saves ownership participations for every EGB_UdzialWeWlasnosci that points at the
        /// parcel's land register unit. Each share's subject is resolved to one or more addresses.
        /// Each address is saved, then a ParcelParticipation and a ParcelParticipationSubOwner row
        /// are written using the current cwd. Returns every saved address so that Parse can log
        /// owners without an address; an empty list means no subject was found.
        /// </summary>
        private List<Address> saveAddressAndParcelParticipations(XmlNode parcelNode, int parcelIntNum, string parcelNr)
        {
            string landRegisterId = getNodeFieldValue(parcelNode, "egb:JRG2/@xlink:href");
            // All ownership shares that reference the raw JRG2 href, each taken at the share
            // element through the final "/..".
            XmlNodeList udzialNodeList = root.SelectNodes("gml:featureMember/egb:EGB_UdzialWeWlasnosci/egb:przedmiotUdzialuWlasnosci[@xlink:href='" + landRegisterId + "']/..", xmlNamespaceManager);

            List<Address> savedAddresses = new List<Address>();
            foreach (XmlNode udzialNode in udzialNodeList)
            {
                if (udzialNode == null)
                    continue;

                string numerator = getNodeFieldValue(udzialNode, "egb:licznikUlamkaOkreslajacegoWartoscUdzialu");
                string denominator = getNodeFieldValue(udzialNode, "egb:mianownikUlamkaOkreslajacegoWartoscUdzialu");
                int numeratorInInt, denominatorInInt;

                // For a numerator containing "M", only the text after the first "M" is parsed. For
                // example, "2M3" gives 3. Text that does not parse leaves 0.
                if (numerator.Contains("M"))
                {
                    string number = numerator.Substring(numerator.IndexOf('M') + 1);
                    int.TryParse(number, out numeratorInInt);
                } else
                {
                    int.TryParse(numerator, out numeratorInInt);
                }

                // For a denominator containing "M", only the text before the first "M" is parsed.
                // For example, "4M5" gives 4.
                if(denominator.Contains("M"))
                {
                    string number = denominator.Substring(0, denominator.IndexOf('M'));
                    int.TryParse(number, out denominatorInInt);
                }
                else
                {
                    int.TryParse(denominator, out denominatorInInt);
                }

                // Float division expressed as a percentage. For example, 1/4 gives 25. A zero
                // denominator gives Infinity or NaN rather than an exception.
                float shareInLandRegister = (float)numeratorInInt / denominatorInInt * 100;


                // The subject reference is compared directly with @gml:id to learn the subject
                // type. It is trimmed to a local id only after a type has matched.
                string udzialNodeId = getNodeFieldValue(udzialNode, "egb:podmiotUdzialuWlasnosci/@xlink:href");

                XmlNode podmiotNode = root.SelectSingleNode("gml:featureMember/egb:EGB_Malzenstwo[@gml:id='" + udzialNodeId + "']", xmlNamespaceManager);
                // The subject types are tried in this order: marriage, institution, natural
                // person, group subject, land community. The first match handles the share and
                // continues, and a share whose subject matches none of them saves nothing.
                if (podmiotNode != null && udzialNodeId != string.Empty)
                {
                    udzialNodeId = getSimpleId(udzialNodeId, udzialNode);
                    List<Address> addressList = getMarriageAddress(udzialNodeId);
                    foreach (Address address in addressList)
                    {
                        address.SaveToDB();
                        savedAddresses.Add(address);
                    }
                    // getMarriageAddress returns the first spouse and then the second spouse, so
                    // indexes 0 and 1 exist. One participation row covers the couple: the first
                    // spouse is the main address and the second is passed as the extra address.
                    ParcelParticipation newParcelParticipation = new ParcelParticipation(baseManager, addressList[0].AddrNr, parcelIntNum, numeratorInInt, denominatorInInt, addressList[1].AddrNr, cwd);
                    newParcelParticipation.SaveToDB();

                    // The sub-owner category comes from the first spouse's status only.
                    string statusOwnership = addressList[0].StatusOwnerCd;
                    string subOwnerCd = getSubOwnerCd(statusOwnership);
                    ParcelParticipationSubOwner newPPSO = new ParcelParticipationSubOwner(baseManager, addressList[0].AddrNr, parcelIntNum, numeratorInInt, denominatorInInt, addressList[1].AddrNr, cwd,  statusOwnership, subOwnerCd, shareInLandRegister);
                    newPPSO.SaveToDB();
                    continue;
                }
                    XmlNode institutionNode = root.SelectSingleNode("gml:featureMember/egb:EGB_Instytucja[@gml:id='" + udzialNodeId + "']", xmlNamespaceManager);
                if (institutionNode != null && udzialNodeId != string.Empty)
                {
                    udzialNodeId = getSimpleId(udzialNodeId, udzialNode);
                    Address address = getInstitutionAddress(udzialNodeId);
                    address.SaveToDB();
                    savedAddresses.Add(address);
                    ParcelParticipation newParcelParticipation = new ParcelParticipation(baseManager, address.AddrNr, parcelIntNum, numeratorInInt, denominatorInInt, null, cwd);
                    newParcelParticipation.SaveToDB();
                    string statusOwnership = address.StatusOwnerCd;
                    string subOwnerCd = getSubOwnerCd(statusOwnership);
                    ParcelParticipationSubOwner newPPSO = new ParcelParticipationSubOwner(baseManager, address.AddrNr, parcelIntNum, numeratorInInt, denominatorInInt, null, cwd,  statusOwnership, subOwnerCd, shareInLandRegister);
                    newPPSO.SaveToDB();
                    continue;
                }
                    XmlNode naturalPersonNode = root.SelectSingleNode("gml:featureMember/egb:EGB_OsobaFizyczna[@gml:id='" + udzialNodeId + "']", xmlNamespaceManager);
                if (naturalPersonNode != null && udzialNodeId != string.Empty)
                {
                    udzialNodeId = getSimpleId(udzialNodeId, udzialNode);
                    Address address = getNaturalPersonAddress(udzialNodeId);
                    address.SaveToDB();
                    savedAddresses.Add(address);
                    ParcelParticipation newParcelParticipation = new ParcelParticipation(baseManager, address.AddrNr, parcelIntNum, numeratorInInt, denominatorInInt, null, cwd);
                    newParcelParticipation.SaveToDB();
                    string statusOwnership = address.StatusOwnerCd;
                    string subOwnerCd = getSubOwnerCd(statusOwnership);
                    ParcelParticipationSubOwner newPPSO = new ParcelParticipationSubOwner(baseManager, address.AddrNr, parcelIntNum, numeratorInInt, denominatorInInt, null, cwd,  statusOwnership, subOwnerCd, shareInLandRegister);
                    newPPSO.SaveToDB();
                    continue;
                }
                    // A group subject yields one participation pair per member address, each with
                    // the same numerator, denominator and percentage.
                    XmlNode groupSubjectNode = root.SelectSingleNode("gml:featureMember/egb:EGB_PodmiotGrupowy[@gml:id='" + udzialNodeId + "']", xmlNamespaceManager);
                if (groupSubjectNode != null && udzialNodeId != string.Empty)
                {
                    udzialNodeId = getSimpleId(udzialNodeId, udzialNode);
                    List<Address> addressList = getGroupSubjectAddress(udzialNodeId);
                    foreach (Address address in addressList)
                    {
                        address.SaveToDB();
                        savedAddresses.Add(address);
                        ParcelParticipation newParcelParticipation = new ParcelParticipation(baseManager, address.AddrNr, parcelIntNum, numeratorInInt, denominatorInInt, null, cwd);
                        newParcelParticipation.SaveToDB();
                        string statusOwnership = address.StatusOwnerCd;
                        string subOwnerCd = getSubOwnerCd(statusOwnership);
                        ParcelParticipationSubOwner newPPSO = new ParcelParticipationSubOwner(baseManager, address.AddrNr, parcelIntNum, numeratorInInt, denominatorInInt, null, cwd,  statusOwnership, subOwnerCd, shareInLandRegister);
                        newPPSO.SaveToDB();
                    }
                    continue;
                }
                    XmlNode landCommunityNode = root.SelectSingleNode("gml:featureMember/egb:EGB_WspolnotaGruntowa[@gml:id='" + udzialNodeId + "']", xmlNamespaceManager);
                if (landCommunityNode != null && udzialNodeId != string.Empty)
                {
                    udzialNodeId = getSimpleId(udzialNodeId, udzialNode);
                    Address address = getLandCommunityAddress(udzialNodeId);
                    address.SaveToDB();
                    savedAddresses.Add(address);
                    ParcelParticipation newParcelParticipation = new ParcelParticipation(baseManager, address.AddrNr, parcelIntNum, numeratorInInt, denominatorInInt, null, cwd);
                    newParcelParticipation.SaveToDB();
                    string statusOwnership = address.StatusOwnerCd;
                    string subOwnerCd = getSubOwnerCd(statusOwnership);
                    ParcelParticipationSubOwner newPPSO = new ParcelParticipationSubOwner(baseManager, address.AddrNr, parcelIntNum, numeratorInInt, denominatorInInt, null, cwd,  statusOwnership, subOwnerCd, shareInLandRegister);
                    newPPSO.SaveToDB();
                    continue;
                }

            }
            return savedAddresses;
        }

        /// <summary>
        /// The same flow as saveAddressAndParcelParticipations, but for possession shares
        /// (EGB_UdzialWeWladaniu with egb:podmiotUdzialuWeWladaniu). Every row written here sets
        /// cwd to "WD" first, and cwd stays "WD" after the method returns.
        /// </summary>
        private List<Address> saveAddressAndParcelParticipationsWladajacy(XmlNode parcelNode, int parcelIntNum, string parcelNr)
        {
            string landRegisterId = getNodeFieldValue(parcelNode, "egb:JRG2/@xlink:href");
            XmlNodeList udzialNodeList = root.SelectNodes("gml:featureMember/egb:EGB_UdzialWeWladaniu/egb:przedmiotUdzialuWladania[@xlink:href='" + landRegisterId + "']/..", xmlNamespaceManager);

            List<Address> savedAddresses = new List<Address>();
            foreach (XmlNode udzialNode in udzialNodeList)
            {
                if (udzialNode == null)
                    continue;

                string licznik = getNodeFieldValue(udzialNode, "egb:licznikUlamkaOkreslajacegoWartoscUdzialu");
                string mianownik = getNodeFieldValue(udzialNode, "egb:mianownikUlamkaOkreslajacegoWartoscUdzialu");
                int licznikInt, mianownikInt;
                // No "M" handling here, so a value such as "2M3" fails TryParse and becomes 0.
                int.TryParse(licznik, out licznikInt);
                int.TryParse(mianownik, out mianownikInt);

                float shareInLandRegister = (float)licznikInt / mianownikInt * 100;

                string udzialNodeId = getNodeFieldValue(udzialNode, "egb:podmiotUdzialuWeWladaniu/@xlink:href");
                XmlNode podmiotNode = root.SelectSingleNode("gml:featureMember/egb:EGB_Malzenstwo[@gml:id='" + udzialNodeId + "']", xmlNamespaceManager);
                if (podmiotNode != null && udzialNodeId != string.Empty)
                {
                    udzialNodeId = getSimpleId(udzialNodeId, udzialNode);
                    List<Address> addressList = getMarriageAddress(udzialNodeId);
                    foreach (Address address in addressList)
                    {
                        address.SaveToDB();
                        savedAddresses.Add(address);
                    }
                    // Overrides the cwd chosen by getOwnershipCd for this and any later use until
                    // the next parcel runs getParcel again.
                    cwd = "WD";
                    ParcelParticipation newParcelParticipation = new ParcelParticipation(baseManager, addressList[0].AddrNr, parcelIntNum, licznikInt, mianownikInt, addressList[1].AddrNr, cwd);
                    newParcelParticipation.SaveToDB();

                    string statusOwnership = addressList[0].StatusOwnerCd;
                    string subOwnerCd = getSubOwnerCd(statusOwnership);
                    ParcelParticipationSubOwner newPPSO = new ParcelParticipationSubOwner(baseManager, addressList[0].AddrNr, parcelIntNum, licznikInt, mianownikInt, addressList[1].AddrNr, cwd,  statusOwnership, subOwnerCd, shareInLandRegister);
                    newPPSO.SaveToDB();
                    continue;
                }
                XmlNode institutionNode = root.SelectSingleNode("gml:featureMember/egb:EGB_Instytucja[@gml:id='" + udzialNodeId + "']", xmlNamespaceManager);
                if (institutionNode != null && udzialNodeId != string.Empty)
                {
                    udzialNodeId = getSimpleId(udzialNodeId, udzialNode);
                    Address address = getInstitutionAddress(udzialNodeId);
                    address.SaveToDB();
                    savedAddresses.Add(address);
                    cwd = "WD";
                    ParcelParticipation newParcelParticipation = new ParcelParticipation(baseManager, address.AddrNr, parcelIntNum, licznikInt, mianownikInt, null, cwd);
                    newParcelParticipation.SaveToDB();
                    string statusOwnership = address.StatusOwnerCd;
                    string subOwnerCd = getSubOwnerCd(statusOwnership);
                    ParcelParticipationSubOwner newPPSO = new ParcelParticipationSubOwner(baseManager, address.AddrNr, parcelIntNum, licznikInt, mianownikInt, null, cwd, statusOwnership, subOwnerCd, shareInLandRegister);
                    newPPSO.SaveToDB();
                    continue;
                }
                XmlNode naturalPersonNode = root.SelectSingleNode("gml:featureMember/egb:EGB_OsobaFizyczna[@gml:id='" + udzialNodeId + "']", xmlNamespaceManager);
                if (naturalPersonNode != null && udzialNodeId != string.Empty)
                {
                    udzialNodeId = getSimpleId(udzialNodeId, udzialNode);
                    Address address = getNaturalPersonAddress(udzialNodeId);
                    address.SaveToDB();
                    savedAddresses.Add(address);
                    cwd = "WD";
                    ParcelParticipation newParcelParticipation = new ParcelParticipation(baseManager, address.AddrNr, parcelIntNum, licznikInt, mianownikInt, null, cwd);
                    newParcelParticipation.SaveToDB();
                    string statusOwnership = address.StatusOwnerCd;
                    string subOwnerCd = getSubOwnerCd(statusOwnership);
                    ParcelParticipationSubOwner newPPSO = new ParcelParticipationSubOwner(baseManager, address.AddrNr, parcelIntNum, licznikInt, mianownikInt, null, cwd,  statusOwnership, subOwnerCd, shareInLandRegister);
                    newPPSO.SaveToDB();
                    continue;
                }
                XmlNode groupSubjectNode = root.SelectSingleNode("gml:featureMember/egb:EGB_PodmiotGrupowy[@gml:id='" + udzialNodeId + "']", xmlNamespaceManager);
                if (groupSubjectNode != null && udzialNodeId != string.Empty)
                {
                    udzialNodeId = getSimpleId(udzialNodeId, udzialNode);
                    List<Address> addressList = getGroupSubjectAddress(udzialNodeId);
                    foreach (Address address in addressList)
                    {
                        address.SaveToDB();
                        savedAddresses.Add(address);
                        cwd = "WD";
                        ParcelParticipation newParcelParticipation = new ParcelParticipation(baseManager, address.AddrNr, parcelIntNum, licznikInt, mianownikInt, null, cwd);
                        newParcelParticipation.SaveToDB();
                        string statusOwnership = address.StatusOwnerCd;
                        string subOwnerCd = getSubOwnerCd(statusOwnership);
                        ParcelParticipationSubOwner newPPSO = new ParcelParticipationSubOwner(baseManager, address.AddrNr, parcelIntNum, licznikInt, mianownikInt, null, cwd, statusOwnership, subOwnerCd, shareInLandRegister);
                        newPPSO.SaveToDB();
                    }
                    continue;
                }
                XmlNode landCommunityNode = root.SelectSingleNode("gml:featureMember/egb:EGB_WspolnotaGruntowa[@gml:id='" + udzialNodeId + "']", xmlNamespaceManager);
                if (landCommunityNode != null && udzialNodeId != string.Empty)
                {
                    udzialNodeId = getSimpleId(udzialNodeId, udzialNode);
                    Address address = getLandCommunityAddress(udzialNodeId);
                    address.SaveToDB();
                    savedAddresses.Add(address);
                    cwd = "WD";
                    ParcelParticipation newParcelParticipation = new ParcelParticipation(baseManager, address.AddrNr, parcelIntNum, licznikInt, mianownikInt, null, cwd);
                    newParcelParticipation.SaveToDB();
                    string statusOwnership = address.StatusOwnerCd;
                    string subOwnerCd = getSubOwnerCd(statusOwnership);
                    ParcelParticipationSubOwner newPPSO = new ParcelParticipationSubOwner(baseManager, address.AddrNr, parcelIntNum, licznikInt, mianownikInt, null, cwd, statusOwnership, subOwnerCd, shareInLandRegister);
                    newPPSO.SaveToDB();
                    continue;
                }
            }
            return savedAddresses;
        }

        /// <summary>
        /// Maps a subject status code to a two-character sub-owner category. For example, "7" gives
        /// "01", "45" gives "02" and "41" gives "07". An empty status gives an empty string. Any
        /// non-empty code not listed falls to "10".
        /// </summary>
        private string getSubOwnerCd(string statusOwnerCd)
        {
            string subOwnerCd = string.Empty;
            if(statusOwnerCd != string.Empty)
            {
                switch(statusOwnerCd)
                {
                    case "7":
                        subOwnerCd = "01";
                        break;

                    case "45":
                        subOwnerCd = "02";
                        break;

                    case "3":
                    case "6":
                    case "42":
                    case "43":
                    case "44":
                    case "46":
                        subOwnerCd = "03";
                        break;

                    case "4":
                    case "11":
                    case "12":
                    case "13":
                    case "14":
                    case "15":
                    case "16":
                    case "17":
                    case "19":
                    case "20":
                    case "36":
                    case "37":
                        subOwnerCd = "04";
                        break;

                    case "8":
                        subOwnerCd = "09";
                        break;

                    case "1":
                    case "9":
                    case "23":
                    case "24":
                    case "25":
                    case "26":
                    case "27":
                    case "28":
                    case "29":
                    case "30":
                    case "31":
                    case "32":
                    case "33":
                    case "34":
                    case "35":
                    case "38":
                    case "40":
                        subOwnerCd = "10";
                        break;

                    case "41":
                    case "5":
                        subOwnerCd = "07";
                        break;

                    // Unlisted codes share the category of the explicit "10" group above.
                    default:
                        subOwnerCd = "10";
                        break;
                }
            }

            return subOwnerCd;
        }

        /// <summary>
        /// Builds an "OF" Address for a natural person found by local id. A missing person node is
        /// not an error: every field becomes empty and a mostly blank Address is returned.
        /// </summary>
        private Address getNaturalPersonAddress(string naturalPersonId)
        {
            XmlNode naturalPersonNode = root.SelectSingleNode("gml:featureMember/egb:EGB_OsobaFizyczna/egb:idIIP/egb:EGB_IdentyfikatorIIP [egb:lokalnyId='" + naturalPersonId + "']/../..", xmlNamespaceManager);
            string lastName = getNodeFieldValue(naturalPersonNode, "egb:pierwszyCzlonNazwiska");
            // An empty first surname becomes a single space. A second surname is then joined after
            // it, so only a second surname "Y" gives " -Y", while "X" and "Y" give "X-Y".
            if (lastName == string.Empty)
                lastName += " ";
            string secondLastName = getNodeFieldValue(naturalPersonNode, "egb:drugiCzlonNazwiska");
            if (secondLastName != string.Empty)
                lastName = lastName + "-" + secondLastName;
            string firstName = getNodeFieldValue(naturalPersonNode, "egb:pierwszeImie");
            string secondName = getNodeFieldValue(naturalPersonNode, "egb:drugieImie");
            if (secondName != string.Empty)
                firstName = firstName + " " + secondName;
            string status = getNodeFieldValue(naturalPersonNode, "egb:status");
            XmlNode addressNode = null;
            // Only checks that the file contains any natural person at all. When it does not,
            // addressNode stays null and all address fields below are empty.
            XmlNode anyNaturalPersonNode = root.SelectSingleNode("gml:featureMember/egb:EGB_OsobaFizyczna", xmlNamespaceManager);
            if (anyNaturalPersonNode != null)
            {
                // The registered address reference wins. The permanent residence reference is used
                // only when there is no registered one.
                string addressId = getNodeFieldValue(naturalPersonNode, "egb:adresZameldowania/@xlink:href");
                if (string.IsNullOrEmpty(addressId))
                    addressId = getNodeFieldValue(naturalPersonNode, "egb:adresStalegoPobytu/@xlink:href");
                addressId = getSimpleId(addressId, naturalPersonNode);

                addressNode = root.SelectSingleNode("gml:featureMember/egb:EGB_AdresPodmiotu/egb:idIIP/egb:EGB_IdentyfikatorIIP[egb:lokalnyId='" + addressId + "']/../..", xmlNamespaceManager);
                // Searches EGB_AdresPodmiotu first, then EGB_AdresZameldowania, and
                // EGB_AdresNieruchomosci last.
                if (addressNode == null)
                {
                    // This guard and the one at the next level only test whether such address
                    // features exist anywhere in the file. If none exist, the id lookup is skipped
                    // and addressNode stays null.
                    XmlNode anyAddressNode = root.SelectSingleNode("gml:featureMember/egb:EGB_AdresZameldowania | gml:featureMember/egb:EGB_AdresNieruchomosci", xmlNamespaceManager);
                    if (anyAddressNode != null)
                    {
                        addressNode = root.SelectSingleNode("gml:featureMember/egb:EGB_AdresZameldowania/egb:idIIP/egb:EGB_IdentyfikatorIIP[egb:lokalnyId='" + addressId + "']/../..", xmlNamespaceManager);
                        if (addressNode == null)
                        {
                            XmlNode anyPropertyAddressNode = root.SelectSingleNode("gml:featureMember/egb:EGB_AdresNieruchomosci", xmlNamespaceManager);
                            if (anyPropertyAddressNode != null)
                            {
                                addressNode = root.SelectSingleNode("gml:featureMember/egb:EGB_AdresNieruchomosci/egb:idIIP/egb:EGB_IdentyfikatorIIP[egb:lokalnyId='" + addressId + "']/../..", xmlNamespaceManager);
                            }
                        }
                    }
                }
            }
            string postCode = getNodeFieldValue(addressNode, "egb:kodPocztowy");
            string place = getNodeFieldValue(addressNode, "egb:miejscowosc");
            string street = getNodeFieldValue(addressNode, "egb:ulica");
            string houseNr = getNodeFieldValue(addressNode, "egb:numerPorzadkowy");
            string localNr = getNodeFieldValue(addressNode, "egb:numerLokalu");
            if (localNr != string.Empty)
                houseNr = houseNr + "/" + localNr;
            // The house number is always appended, so an empty street with house number "5" gives
            // " 5", and with no address data at all the street is " ".
            street = street + " " + houseNr;

            string ownershipType = "OF";

            // The status is read from the person node, so the same code feeds both the Address
            // status and its sub-owner category.
            string subOwnerCd = getSubOwnerCd(status);
            Address result = new Address(baseManager, lastName, firstName, place, street, postCode, string.Empty, string.Empty, ownershipType, status, subOwnerCd);
            return result;
        }

        /// <summary>
        /// Builds an "OP" Address for an institution from its full name, REGON and status. The seat
        /// address is resolved through the same three-step address search as for natural persons.
        /// The administrator is always empty.
        /// </summary>
        private Address getInstitutionAddress(string institutionId)
        {
            XmlNode institutionNode = root.SelectSingleNode("gml:featureMember/egb:EGB_Instytucja/egb:idIIP/egb:EGB_IdentyfikatorIIP[egb:lokalnyId='" + institutionId + "']/../..", xmlNamespaceManager);
            string name = getNodeFieldValue(institutionNode, "egb:nazwaPelna");
            string regonNr = getNodeFieldValue(institutionNode, "egb:regon");
            string administrator = "";
            string status = getNodeFieldValue(institutionNode, "egb:status");
            XmlNode addressNode = null;
            XmlNode anyInstitutionNode = root.SelectSingleNode("gml:featureMember/egb:EGB_Instytucja", xmlNamespaceManager);
            if (anyInstitutionNode != null)
            {
                string addressId = getNodeFieldValue(institutionNode, "egb:adresSiedziby/@xlink:href");
                addressId = getSimpleId(addressId, institutionNode);

                addressNode = root.SelectSingleNode("gml:featureMember/egb:EGB_AdresPodmiotu/egb:idIIP/egb:EGB_IdentyfikatorIIP[egb:lokalnyId='" + addressId + "']/../..", xmlNamespaceManager);
                if (addressNode == null)
                {
                    XmlNode anyAddressNode = root.SelectSingleNode("gml:featureMember/egb:EGB_AdresZameldowania | gml:featureMember/egb:EGB_AdresNieruchomosci", xmlNamespaceManager);
                    if (anyAddressNode != null)
                    {
                        addressNode = root.SelectSingleNode("gml:featureMember/egb:EGB_AdresZameldowania/egb:idIIP/egb:EGB_IdentyfikatorIIP[egb:lokalnyId='" + addressId + "']/../..", xmlNamespaceManager);
                        if (addressNode == null)
                        {
                            XmlNode anyPropertyAddressNode = root.SelectSingleNode("gml:featureMember/egb:EGB_AdresNieruchomosci", xmlNamespaceManager);
                            if (anyPropertyAddressNode != null)
                            {
                                addressNode = root.SelectSingleNode("gml:featureMember/egb:EGB_AdresNieruchomosci/egb:idIIP/egb:EGB_IdentyfikatorIIP[egb:lokalnyId='" + addressId + "']/../..", xmlNamespaceManager);
                            }
                        }
                    }
                }
            }
            string postCode = getNodeFieldValue(addressNode, "egb:kodPocztowy");
            string place = getNodeFieldValue(addressNode, "egb:miejscowosc");
            string street = getNodeFieldValue(addressNode, "egb:ulica");
            string houseNr = getNodeFieldValue(addressNode, "egb:numerPorzadkowy");
            string localNr = getNodeFieldValue(addressNode, "egb:numerLokalu");
            if (localNr != string.Empty)
                houseNr = houseNr + "/" + localNr;
            // Unlike getNaturalPersonAddress, the house number is added only when a street exists,
            // so an institution without a street keeps an empty street.
            if (!string.IsNullOrEmpty(street))
                street = street + " " + houseNr;

            string ownershipType = "OP";

            string subOwnerCd = getSubOwnerCd(status);
            Address result = new Address(baseManager, name, string.Empty, place, street, postCode, regonNr, administrator, ownershipType, status, subOwnerCd);
            return result;
        }

        /// <summary>
        /// Expands a group subject into the addresses of its members: institutions first, then
        /// natural persons, then both spouses of each marriage. The addresses are returned unsaved,
        /// and the caller writes one participation per entry.
        /// </summary>
        private List<Address> getGroupSubjectAddress(string groupSubjectId)
        {
            XmlNode groupSubjectNode = root.SelectSingleNode("gml:featureMember/egb:EGB_PodmiotGrupowy/egb:idIIP/egb:EGB_IdentyfikatorIIP[egb:lokalnyId='" + groupSubjectId + "']/../..", xmlNamespaceManager);
            string name = getNodeFieldValue(groupSubjectNode, "egb:nazwaPelna");
            // SelectNodes is called on the found node, so the group subject must exist with that
            // local id. A null node throws NullReferenceException here.
            XmlNodeList institutionList = groupSubjectNode.SelectNodes("egb:instytucja", xmlNamespaceManager);
            XmlNodeList naturalPersonList = groupSubjectNode.SelectNodes("egb:osobaFizyczna4", xmlNamespaceManager);
            XmlNodeList marriageList = groupSubjectNode.SelectNodes("egb:malzenstwo3", xmlNamespaceManager);
            List<Address> result = new List<Address>();

            // A group with no listed members still yields exactly one Address carrying only its
            // name, with empty ownership type and status, so the share is not lost.
            if (institutionList.Count == 0 && naturalPersonList.Count == 0 && marriageList.Count == 0)
            {
                Address groupSubjectAddress = new Address(baseManager, name, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                result.Add(groupSubjectAddress);
            }
            else
            {
                foreach (XmlNode actNode in institutionList)
                {
                    string actId = getNodeFieldValue(actNode, "@xlink:href");
                    // The group subject node is passed instead of the member reference node, so
                    // the przestrzenNazw read inside getSimpleId comes from the group's own
                    // identifier.
                    actId = getSimpleId(actId, groupSubjectNode);
                    Address actAddress = getInstitutionAddress(actId);
                    result.Add(actAddress);
                }
                foreach (XmlNode actNode in naturalPersonList)
                {
                    string actId = getNodeFieldValue(actNode, "@xlink:href");
                    actId = getSimpleId(actId, groupSubjectNode);
                    Address actAddress = getNaturalPersonAddress(actId);
                    result.Add(actAddress);
                }
                foreach (XmlNode actNode in marriageList)
                {
                    string actId = getNodeFieldValue(actNode, "@xlink:href");
                    actId = getSimpleId(actId, groupSubjectNode);
                    List<Address> marriageAddressList = getMarriageAddress(actId);
                    foreach (Address actAddress in marriageAddressList)
                    {
                        result.Add(actAddress);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// A land community has no address of its own. Its name and status are used, while the
        /// address is taken from the seat of its managing company (egb:spolkaZarzadzajaca), found
        /// by two local-id hops: community, then institution, then address.
        /// </summary>
        private Address getLandCommunityAddress(string landCommunityId)
        {
            XmlNode landCommunityNode = root.SelectSingleNode("gml:featureMember/egb:EGB_WspolnotaGruntowa/egb:idIIP/egb:EGB_IdentyfikatorIIP[egb:lokalnyId='" + landCommunityId + "']/../..", xmlNamespaceManager);
            string name = getNodeFieldValue(landCommunityNode, "egb:nazwa");
            string status = getNodeFieldValue(landCommunityNode, "egb:status");
            string institutionId = getNodeFieldValue(landCommunityNode, "egb:spolkaZarzadzajaca/@xlink:href");
            institutionId = getSimpleId(institutionId, landCommunityNode);
            XmlNode institutionNode = root.SelectSingleNode("gml:featureMember/egb:EGB_Instytucja/egb:idIIP/egb:EGB_IdentyfikatorIIP[egb:lokalnyId='" + institutionId + "']/../..", xmlNamespaceManager);
            string idLocalInstitution = getNodeFieldValue(institutionNode, "egb:adresSiedziby/@xlink:href");
            // The variable now holds the local id of the company's seat address, not the
            // institution id, and the address search below uses it.
            institutionId = getSimpleId(idLocalInstitution, institutionNode);
            XmlNode addressNode = root.SelectSingleNode("gml:featureMember/egb:EGB_AdresPodmiotu/egb:idIIP/egb:EGB_IdentyfikatorIIP[egb:lokalnyId='" + institutionId + "']/../..", xmlNamespaceManager);
            if (addressNode == null)
            {
                XmlNode anyAddressNode = root.SelectSingleNode("gml:featureMember/egb:EGB_AdresZameldowania | gml:featureMember/egb:EGB_AdresNieruchomosci", xmlNamespaceManager);
                if (anyAddressNode != null)
                {
                    addressNode = root.SelectSingleNode("gml:featureMember/egb:EGB_AdresZameldowania/egb:idIIP/egb:EGB_IdentyfikatorIIP[egb:lokalnyId='" + institutionId + "']/../..", xmlNamespaceManager);
                    if (addressNode == null)
                    {
                        XmlNode anyPropertyAddressNode = root.SelectSingleNode("gml:featureMember/egb:EGB_AdresNieruchomosci", xmlNamespaceManager);
                        if (anyPropertyAddressNode != null)
                        {
                            addressNode = root.SelectSingleNode("gml:featureMember/egb:EGB_AdresNieruchomosci/egb:idIIP/egb:EGB_IdentyfikatorIIP[egb:lokalnyId='" + institutionId + "']/../..", xmlNamespaceManager);
                        }
                    }
                }
            }
            string postCode = getNodeFieldValue(addressNode, "egb:kodPocztowy");
            string place = getNodeFieldValue(addressNode, "egb:miejscowosc");
            string street = getNodeFieldValue(addressNode, "egb:ulica");
            string houseNr = getNodeFieldValue(addressNode, "egb:numerPorzadkowy");
            string localNr = getNodeFieldValue(addressNode, "egb:numerLokalu");
            if (localNr != string.Empty)
                houseNr = houseNr + "/" + localNr;
            if (!string.IsNullOrEmpty(street))
                street = street + " " + houseNr;

            string ownershipType = "OP";

            string subOwnerCd = getSubOwnerCd(status);
            Address result = new Address(baseManager, name, string.Empty, place, street, postCode, "", "", ownershipType, status, subOwnerCd);
            return result;
        }

        /// <summary>
        /// Resolves both spouses, osobaFizyczna2 first and osobaFizyczna3 second, and always
        /// returns that two-element list. saveAddressAndParcelParticipations depends on this order.
        /// </summary>
        private List<Address> getMarriageAddress(string marriageId)
        {
            XmlNode marriageNode = root.SelectSingleNode("gml:featureMember/egb:EGB_Malzenstwo/egb:idIIP/egb:EGB_IdentyfikatorIIP[egb:lokalnyId='" + marriageId + "']/../..", xmlNamespaceManager);
            List<Address> list = new List<Address>();
            String firstSpouseId = getNodeFieldValue(marriageNode, "egb:osobaFizyczna2/@xlink:href");
            firstSpouseId = getSimpleId(firstSpouseId, marriageNode);
            String secondSpouseId = getNodeFieldValue(marriageNode, "egb:osobaFizyczna3/@xlink:href");
            secondSpouseId = getSimpleId(secondSpouseId, marriageNode);
            Address firstSpouseAddress;
            Address secondSpouseAddress;
            try
            {
                firstSpouseAddress = getNaturalPersonAddress(firstSpouseId);
                secondSpouseAddress = getNaturalPersonAddress(secondSpouseId);
            } catch (InvalidInputGMLException)
            {
                throw new InvalidInputGMLException("Nie znaleziono adresów dla małżeństwa o id: " + marriageId);
            }
            list.Add(firstSpouseAddress);
            list.Add(secondSpouseAddress);
            return list;
        }

        /// <summary>
        /// Builds the parcel record from the TERYT parts, with the parcel number taken from index
        /// 14 onward. An area that is missing or does not parse is stored as 0. getOwnershipCd also
        /// sets cwd as a side effect.
        /// </summary>
        private Parcel getParcel(XmlNode parcelNode)
        {
            string parcelNr = getNodeFieldValue(parcelNode, "egb:idDzialki");
            // The same fixed-position split as in getCommunity. The id is not checked for
            // emptiness here because getCommunity has already thrown for an empty id on this node.
            string[] terytInfo = getTerytInfo(parcelNr);
            float powierzchnia;
            float.TryParse(getNodeFieldValue(parcelNode, "egb:poleEwidencyjne"), NumberStyles.Float, CultureInfo.InvariantCulture,out powierzchnia);
            string landRegisterNr = getLandRegisterNr(parcelNode);
            string dataWyceny = getNodeFieldValue(parcelNode, "egb:dataWyceny");
            // Must stay before the participation saves in Parse, because this call sets cwd for
            // the current parcel.
            string ownershipCd = getOwnershipCd(parcelNode);
            Parcel newParcel = new Parcel(baseManager, terytInfo[4], terytInfo[0], terytInfo[1], terytInfo[2], terytInfo[3], powierzchnia, landRegisterNr, dataWyceny, ownershipCd);

            return newParcel;
        }
        private Community getCommunity(XmlNode parcelNode)
        {
            // Throws InvalidInputGMLException for a parcel without egb:idDzialki. Parse catches
            // it, logs the error and skips the whole parcel, including its participations.
            string parcelNr = getNodeFieldValue(parcelNode, "egb:idDzialki");
            if (string.IsNullOrEmpty(parcelNr))
                throw new InvalidInputGMLException("Nie znaleziono numeru TERYT");
            string[] terytInfo = getTerytInfo(parcelNr);
            string communityName = getCommunityName(parcelNr);
            string municipalityName = getMunicipalityName(parcelNr);
            Community community = new Community(baseManager, terytInfo[0], terytInfo[1], terytInfo[2], terytInfo[3], communityName);
            return community;
        }

        /// <summary>
        /// Entry point. Empties the import tables, then parses each file, giving each one an equal
        /// integer share of the progress range. The DELETE step runs before any file is opened, so
        /// a file that fails to load still leaves the tables empty.
        /// </summary>
        public void ParseFiles()
        {
            onProgress(0, "Przygotowanie dokumentów");
            progress.ProgressValue = 5;
            onProgress(progress.ProgressValue, "Parsowanie");

            ErrorLogger errorLogger = new ErrorLogger(baseManager);
            // cleanAllExistingData reports progress 0, which overwrites the 5 set just above. The
            // share per file is therefore computed from 0.
            cleanAllExistingData(errorLogger);
            int numberOfFiles = gmlFiles.Length;
            // Integer division, for example 100 / 3 = 33 per file. Progress then ends at 99 after
            // three files, because the remainder is never added.
            int percentPerFile = (100 - progress.ProgressValue) / numberOfFiles;
            for (int i = 0; i < gmlFiles.Length; i++)
            {
                Parse(gmlFiles[i], percentPerFile, errorLogger);
            }

        }

        /// <summary>
        /// The participation kind shared between methods. It is written by getOwnershipCd (through
        /// getParcel) and by the possession-share method, and read when each participation row is
        /// built. It holds the last value written, so the order of calls per parcel decides what
        /// each row gets.
        /// </summary>
        string cwd;

        /// <summary>
        /// Processes one file: every parcel is saved with its community and land uses, then its
        /// ownership and possession participations are saved, and missing subjects or addresses are
        /// logged. Progress advances per parcel within the file's share and is set to the exact end
        /// value afterwards, which absorbs rounding.
        /// </summary>
        private void Parse(string gmlFile, int percentPerFile, ErrorLogger errorLogger)
        {
            // Reset to true for each file and cleared as soon as one parcel in the file yields no
            // land-use entries.
            Utils.countParcelLandUs = true;
            initializeXmlDocument(gmlFile);
            XmlNodeList parcelNodeList = root.SelectNodes("gml:featureMember/egb:EGB_DzialkaEwidencyjna", xmlNamespaceManager);
            // The per-parcel step as a double. For example, 33 over 10 parcels gives 3.3. A file
            // with no parcels divides by 1, and the loop simply does not run.
            double parcelPercent = percentPerFile / (parcelNodeList.Count == 0 ? 1d : parcelNodeList.Count);
            // The value the progress is forced to once the file is finished, whatever the
            // accumulated truncated steps reached.
            int percent = progress.ProgressValue + percentPerFile;
            onProgress(progress.ProgressValue, "Odczyt danych GML z pliku " + Path.GetFileNameWithoutExtension(gmlFile));
            double tempPercent = progress.ProgressValue;
            foreach (XmlNode actNode in parcelNodeList)
            {
                Parcel parcel;
                try
                {
                    Community community = getCommunity(actNode);
                    community.SaveToDB();
                    tempPercent = tempPercent + parcelPercent;
                    // Truncating to int means 3.3 steps show as 3, 6, 9 and so on, while
                    // tempPercent keeps the fractions so that they are not lost over many parcels.
                    progress.ProgressValue = (int)tempPercent;
                    onProgress(progress.ProgressValue, "Odczyt danych GML z pliku " + Path.GetFileNameWithoutExtension(gmlFile));
                    parcel = getParcel(actNode);
                    string id = getNodeFieldValue(actNode, "egb:idDzialki");
                    Console.WriteLine(id);

                    // The parcel is saved before its land uses are built, and the land uses and
                    // participations all use parcel.ParcelIntNum as their key.
                    parcel.SaveToDB();
                    List<ParcelLandUse> parcelLandUses = getParcelLandUse(actNode, parcel.ParcelIntNum);
                    // An empty list saves nothing and marks the file through
                    // Utils.countParcelLandUs.
                    if (parcelLandUses.Count > 0)
                    {
                        foreach (ParcelLandUse actLandUse in parcelLandUses)
                            actLandUse.SaveToDB();
                    }
                    else
                        Utils.countParcelLandUs = false;
                }
                catch (InvalidInputGMLException e)
                {
                    // No parcel number is known at this point, so the log row has a null number
                    // and an empty parcel id, and the error message is the only detail.
                    errorLogger.LogError(gmlFile, null, string.Empty, e.Message);
                    continue;
                }

                // This call and the possession step run outside the try block, so an
                // InvalidInputGMLException raised here is not handled by the catch above and
                // leaves Parse.
                List<Address> savedAddresses = saveAddressAndParcelParticipations(actNode, parcel.ParcelIntNum, parcel.ParcelNr);
                // One log row is written for each saved owner address that reports HasNoAddress,
                // so a marriage with two such spouses logs twice.
                if (savedAddresses.Count > 0)
                {
                    String logMessage = "Nie znalezniono adresu właściciela działki";
                    foreach (Address address in savedAddresses)
                    {
                        if (address.HasNoAddress())
                            errorLogger.LogError(gmlFile, parcel.ParcelIntNum, parcel.ParcelNr, logMessage);
                    }
                }
                else
                {
                    string logMessage = "Nie znaleziono podmiotu dla działki";
                    errorLogger.LogError(gmlFile, parcel.ParcelIntNum, parcel.ParcelNr, logMessage);

                }

                // Possession shares are optional. An empty result is not logged, unlike the
                // ownership step above.
                List<Address> savedHolderAddresses = saveAddressAndParcelParticipationsWladajacy(actNode, parcel.ParcelIntNum, parcel.ParcelNr);
                if (savedHolderAddresses.Count > 0)
                {
                    String logMessage = "Nie znalezniono adresu właściciela działki";
                    foreach (Address address in savedHolderAddresses)
                    {
                        if (address.HasNoAddress())
                            errorLogger.LogError(gmlFile, parcel.ParcelIntNum, parcel.ParcelNr, logMessage);
                    }
                }
            }
            // Sets progress to the start value plus the full file share, which ParseFiles relies
            // on when it moves to the next file.
            progress.ProgressValue = percent;
            onProgress(progress.ProgressValue, "Odczytano dane GML z pliku " + Path.GetFileNameWithoutExtension(gmlFile));
        }


        /// <summary>
        /// Deletes all rows from the previous import, in this fixed order. The first failing DELETE
        /// is logged and rethrown, so the rest are skipped and the import stops.
        /// </summary>
        public void cleanAllExistingData(ErrorLogger errorLogger)
        {
            try
            {
                // Reporting 0 here also resets the progress value that ParseFiles set earlier.
                onProgress(0, "Czyszczenie tabel");
                baseManager.Connection.ExecuteNonQuery("DELETE FROM FX_SWDE_LOG");
                baseManager.Connection.ExecuteNonQuery("DELETE FROM V_PARCEL_PARTICIPATION");
                baseManager.Connection.ExecuteNonQuery("DELETE FROM V_ADDRESS");
                baseManager.Connection.ExecuteNonQuery("DELETE FROM F_AROD_LAND_USE");
                baseManager.Connection.ExecuteNonQuery("DELETE FROM F_PARCEL_LAND_USE");
                baseManager.Connection.ExecuteNonQuery("DELETE FROM F_PARCEL");
                baseManager.Connection.ExecuteNonQuery("DELETE FROM F_COMMUNITY");
                baseManager.Connection.ExecuteNonQuery("DELETE FROM V_PARCEL_PARTICIPATION_SUB_OWNER");
                baseManager.Connection.ExecuteNonQuery("DELETE FROM V_ARODES_PARTICIPATION_AREA_SUB_OWNER");
            }
            catch (Exception ex)
            {
                errorLogger.LogError(string.Empty, null, string.Empty, ex.Message);
                throw;
            }
        }
        /// <summary>
        /// Signals a GML input problem for one parcel. Parse catches this type around the
        /// community, parcel and land-use steps, logs it and moves to the next parcel, while other
        /// exception types stop the import.
        /// </summary>
        private class InvalidInputGMLException : Exception
        {
            public InvalidInputGMLException(string message)
                : base(message)
            {

            }
        }
    }
}
