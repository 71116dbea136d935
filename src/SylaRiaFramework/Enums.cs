namespace SylaRiaFramework
{
    /// <summary>
    /// tableProd's columns.
    /// </summary>
    public enum ServerData { CHARAID, CHARANAME, CHARADETAIL, CHARALV, CHARACOST, CHARACOSTUP, CHARADAMAGE, CHARANUM }

    public enum CHARA_CSV { ID, NAME, DETAIL, LV, COST, COSTUP, DAMAGE, NUM }

    public enum ITEM_CSV { ID, NAME, NUM }

    /// <summary>
    /// tableProd's rows: STIEG, row 0, is the tap character.
    /// </summary>
    public enum CHARA { STIEG }
}
