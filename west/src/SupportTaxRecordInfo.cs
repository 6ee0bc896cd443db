/// <summary>
/// Holds a title and an ID as two settable string properties.
/// </summary>
public class SupportTaxRecordInfo
{

    public string Title { get; set; }
    public string ID { get; set; }
}
