using System;

namespace Calranex.UnityConnection.OdbcSdk
{
    /// <summary>
    /// Outcome of one database call: whether it worked, the error text, the SQL that ran and how
    /// many rows it touched.
    /// </summary>
    public class DbFetchResult
    {
        public bool Successful { get; set; }
        public string ErrorDetails { get; set; }
        public string SqlQuery { get; set; }
        public int RowsAffected { get; set; }

        public override string ToString()
        {
            // The error text comes after the query so a logged result shows the statement first;
            // either part may be null and then prints empty.
            return string.Format("Query={0} \n Error={1}", SqlQuery, ErrorDetails);
        }
    }

    /// <summary>
    /// Server version split into numeric parts, with an engineering special given either as text
    /// (Es) or as a number (EsInt).
    /// </summary>
    public class UnityVersionDetails
    {
        public bool IsConnection = false;
        public int Major;
        public int Minor;
        public int Rev;
        public int Build;
        public string Es;
        public int EsInt;
        public bool IsCoResident = false;

        public override string ToString()
        {
            // Text in Es wins over EsInt; EsInt prints as "ES" plus the number only when Es is
            // empty and EsInt is 1 or more, e.g. 9.1(2.3) ES4.
            if (string.IsNullOrEmpty(this.Es) && EsInt < 1)
                return string.Format("{0}.{1}({2}.{3})", Major, Minor, Rev, Build);
            else if (string.IsNullOrEmpty(this.Es))
                return string.Format("{0}.{1}({2}.{3}) ES{4}", Major, Minor, Rev, Build, EsInt);
            else
                return string.Format("{0}.{1}({2}.{3}) {4}", Major, Minor, Rev, Build, Es);
        }

        /// <summary>
        /// Compares field by field from Major down; a higher Minor wins even with a lower Rev, e.g.
        /// 8.6(1.10) is at least 8.5(3.0).
        /// </summary>
        public bool IsVersionAtLeast(int pMajor, int pMinor, int pRev, int pBuild, int pEs=0, bool? pIsConnection=null)
        {
            // When a product flag is given, a mismatch fails at once, whatever the numbers are.
            if (pIsConnection!=null && pIsConnection!=this.IsConnection)
                return false;
            // With Major, Minor and Rev equal, a build with EsInt 0 passes on Build alone,
            // ignoring pEs; otherwise EsInt must also reach pEs. So 8.5(1.10) with EsInt 0 meets
            // 8.5(1.10) ES5, but with EsInt 3 it does not.
            if (this.Major>pMajor || (this.Major==pMajor && this.Minor>pMinor) || (this.Major==pMajor && this.Minor==pMinor && this.Rev>pRev) 
                || (this.Major==pMajor && this.Minor==pMinor && this.Rev==pRev && this.EsInt==0 && this.Build>=pBuild)
                || (this.Major==pMajor && this.Minor==pMinor && this.Rev==pRev && this.Build>=pBuild && this.EsInt>=pEs))
                    return true;
            return false;
        }
    }

    //-------------------------------------------------
    public enum ConnectionStatus
    {
        OffLine,		// No Connection (Initial State)
        LoginPending,	// Connecting to Server
        LoginFailed,	// Login or Other Failure
        Connected,		// Connection Completed
    }

    /// <summary>
    /// Object kinds that can own an extension.
    /// </summary>
    public enum ObjectsTypesWithExtensions        //User,Handler,Public distribution list,Contact,Location
    {
        User,
        Handler, 
        PublicDistributionList, 
        Contact,
        Location,
    }

    //-----------------------------------------------------------------------------------------------------
    // Default Short Language name for message box (should be same as the Object name for the language enum).
    // If any change here, please refer to the LanguageList.xml in Unity\Connection\TuiConversations\Config\LanguageList.xml.
    // If you are adding a new language please refer the LanguageList.xml for proper attributes.
    //-----------------------------------------------------------------------------------------------------
    public enum ShortLanguageNames
    {
        /// <summary>
        /// Values are Windows locale IDs; if a name or value changes, stored language values no
        /// longer match it.
        /// </summary>
        ARA = 1025, // Arabic
        CAT = 1027, // Catalan
        ENX = 33801, // English(UK) Phoneme
        ENU = 1033, // English(US)
        ENG = 2057, // Enlish(UK)
        ENA = 3081, // English(Australia)
        ENC = 4105, // English(Canadian)
        ENZ = 5129, // English(New Zealand)
        ENI = 6153, // English(International)
        DEU = 1031, // German(German)
        DES = 2055, // German(Swiss)
        DEA = 3079, // German(Australia)
        DEL = 4103, // German(Luxembourg)
        DEC = 5127, // German(Liechtenstein)
        ESP = 1034, // Spanish(Modern)
        ESM = 2058, // Spanish(Mexican)
        ESN = 3082, // Spanish(Guatemala)
        ESG = 4106, // Spanish(Costa Rica)
        ESC = 5130, // Spanish(Panama)
        ESA = 6154, // Spanish(Dominican Rep)
        ESD = 7178, // Spanish(Venezuela)
        ESV = 8202, // Spanish(Colombia)
        ESO = 9226, // Spanish(Peru)
        ESR = 10250,// Spanish(Argentina)
        ESS = 11274,// Spanish(Ecuador)
        ESH = 18442,// Spanish(Chile)
        ESI = 19466,// Spanish(Spain)
        ESU = 20490,// Spanish(Uruguay)
        FRA = 1036, // French
        FRB = 2060, // French Belgium
        FRC = 3084, // French(Canadian)
        FRS = 4108, // French(Swiss)
        FRL = 5132, // French(Luxembourg)
        ITA = 1040, // Italian
        ITS = 2064, // Italian(Swiss)
        JPN = 1041, // Japanese
        NLD = 1043, // Dutch(Standard)
        NLB = 2067, // Dutch(Belgian)
        NOR = 1044, // Norwegian(Bokmal)
        NON = 2068, // Norwegian(Nynorsk)
        PTB = 1046, // Portuguese(Brazil)
        PTG = 2070, // Portuguese(Portugal)
        CHT = 1028, // Chinese(Traditional)
        CHS = 2052, // Chinese(Simplified)
        ZHI = 4100, // Chinese(Singapore)
        CSY = 1029, // Czech
        DAN = 1030, // Danish
        HUN = 1038, // Hungarian
        KOR = 1042, // Korean
        RUS = 1049, // Russian
        SVE = 1053, // Swedish
        ZHH = 3076, // Chinese(Hong Kong)
        ELL = 1032, //Greek
        PLK = 1045, //Polish
        TRK = 1055, //Turkish
        FIN = 1035, //Finnish
    }

}
