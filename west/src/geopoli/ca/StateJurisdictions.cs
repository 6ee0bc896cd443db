/*
 * Two internal enumerations of place names: California counties in west.geopoli.ca and U.S. states
 * in west.geopoli.us. Identifiers cannot hold spaces, so multi-word names are joined (ContraCosta)
 * or use underscores (New_York), and those members carry a DescriptionAttribute with the spaced
 * form, while single-word members carry none. Each state also carries a ShortDescription with its
 * two-letter code. Both lists are alphabetical, so each member's implicit integer value is its
 * alphabetical position counted from zero.
 */
using System.ComponentModel;

namespace west.geopoli.ca
{
    /// <summary>
    /// Fifty-eight members with values 0 through 57; having no access modifier, the enum is
    /// internal to its assembly. Display text comes from the Description where one is set, so
    /// LosAngeles yields "Los Angeles", while a member such as Fresno has none and only its name is
    /// available.
    /// </summary>
    enum Counties
    {
        /// <summary>
        /// Values are implicit: Alameda is 0 and each later member adds one, so inserting a county
        /// mid-list shifts every later value and changes any stored integer form.
        /// </summary>
        Alameda
        , Alpine
        , Amador
        , Butte
        , Calaveras
        , Colusa
        ,[Description("Contra Costa")] ContraCosta
        ,[Description("Del Norte")] DelNorte
        ,[Description("El Dorado")] ElDorado
        , Fresno
        , Glenn
        , Humboldt
        , Imperial
        , Inyo
        , Kern
        , Kings
        , Lake
        , Lassen
        ,[Description("Los Angeles")] LosAngeles
        , Madera
        , Marin
        , Mariposa
        , Mendocino
        , Merced
        , Modoc
        , Mono
        , Monterey
        , Napa
        , Nevada
        , Orange
        , Placer
        , Plumas
        , Riverside
        , Sacramento
        ,[Description("San Benito")] SanBenito
        ,[Description("San Bernardino")] SanBernardino
        ,[Description("San Diego")] SanDiego
        ,[Description("San Francisco")] SanFrancisco
        ,[Description("San Joaquin")] SanJoaquin
        ,[Description("San Luis Obispo")] SanLuisObispo
        ,[Description("San Mateo")] SanMateo
        ,[Description("Santa Barbara")] SantaBarbara
        ,[Description("Santa Clara")] SantaClara
        ,[Description("Santa Cruz")] SantaCruz
        , Shasta
        , Sierra
        , Siskiyou
        , Solano
        , Sonoma
        , Stanislaus
        , Sutter
        , Tehama
        , Trinity
        , Tulare
        , Tuolumne
        , Ventura
        , Yolo
        , Yuba
    }
}
namespace west.geopoli.us
{
    using west.util;
    using System.ComponentModel;

    /// <summary>
    /// Fifty internal members valued 0 to 49, in the same order as StatesAbbrev, so a cast between
    /// the two enums keeps the state; for example, California is 4, the same as StatesAbbrev.CA,
    /// and Wyoming is 49.
    /// </summary>
    enum States
    {
        /// <summary>
        /// ShortDescription holds the two-letter code; Description appears only on the ten
        /// underscore names, giving their spaced form.
        /// </summary>
        [ShortDescription("AL")] Alabama
        ,[ShortDescription("AK")] Alaska
        ,[ShortDescription("AZ")] Arizona
        ,[ShortDescription("AR")] Arkansas
        ,[ShortDescription("CA")] California
        ,[ShortDescription("CO")] Colorado
        ,[ShortDescription("CT")] Connecticut
        ,[ShortDescription("DE")] Delaware
        ,[ShortDescription("FL")] Florida
        ,[ShortDescription("GA")] Georgia
        ,[ShortDescription("HI")] Hawaii
        ,[ShortDescription("ID")] Idaho
        ,[ShortDescription("IL")] Illinois
        ,[ShortDescription("IN")] Indiana
        ,[ShortDescription("IA")] Iowa
        ,[ShortDescription("KS")] Kansas
        ,[ShortDescription("KY")] Kentucky
        ,[ShortDescription("LA")] Louisiana
        ,[ShortDescription("ME")] Maine
        ,[ShortDescription("MD")] Maryland
        ,[ShortDescription("MA")] Massachusetts
        ,[ShortDescription("MI")] Michigan
        ,[ShortDescription("MN")] Minnesota
        ,[ShortDescription("MS")] Mississippi
        ,[ShortDescription("MO")] Missouri
        ,[ShortDescription("MT")] Montana
        ,[ShortDescription("NE")] Nebraska
        ,[ShortDescription("NV")] Nevada
        ,[ShortDescription("NH"), Description("New Hampshire")] New_Hampshire
        ,[ShortDescription("NJ"), Description("New Jersey")] New_Jersey
        ,[ShortDescription("NM"), Description("New Mexico")] New_Mexico
        ,[ShortDescription("NY"), Description("New York")] New_York
        ,[ShortDescription("NC"), Description("North Carolina")] North_Carolina
        ,[ShortDescription("ND"), Description("North Dakota")] North_Dakota
        ,[ShortDescription("OH")] Ohio
        ,[ShortDescription("OK")] Oklahoma
        ,[ShortDescription("OR")] Oregon
        ,[ShortDescription("PA")] Pennsylvania
        ,[ShortDescription("RI"), Description("Rhode Island")] Rhode_Island
        ,[ShortDescription("SC"), Description("South Carolina")] South_Carolina
        ,[ShortDescription("SD"), Description("South Dakota")] South_Dakota
        ,[ShortDescription("TN")] Tennessee
        ,[ShortDescription("TX")] Texas
        ,[ShortDescription("UT")] Utah
        ,[ShortDescription("VT")] Vermont
        ,[ShortDescription("VA")] Virginia
        ,[ShortDescription("WA")] Washington
        ,[ShortDescription("WV"), Description("West Virginia")] West_Virginia
        ,[ShortDescription("WI")] Wisconsin
        ,[ShortDescription("WY")] Wyoming
    }
}
