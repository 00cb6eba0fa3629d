namespace TetrFramework
{
    /// <summary>Kind of change written to ax_CrudLogs.OperationNature (tinyint); spellings of one kind share a value.</summary>
    public enum OperationNature : byte
    {
        New = 1, NewEntry = New, NewRow = New, Insertion = New, INSERT = New, add = New,
        Update = 2, UPDATE = Update, update = Update, Edit = Update, Revision = Update, Alternation = Update, Change = Update,
        Remove = 3,
    }

    /// <summary>Kind of entity written to ax_CrudLogs.EntityNature (smallint); numbered like RFCommon's ClassType.</summary>
    public enum TetrDocTypes : short
    {
        TAGGED_PRODUCTS = 1,
        ObjectFamily = 2,
        ZoneCard = 3,
        Campaign = 5,
        DC_Positions = 6,
        StaticPhrases = 7,
        Status = 8,
    }

    /// <summary>Kind of document a file is attached to.</summary>
    public enum DocumentNature
    {
        Staff = 1,
    }

    public enum SeverityLevel
    {
        Information = 0,
        Inform = Information,
        Error = 1,
    }
}
