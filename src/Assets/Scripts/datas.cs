/*
 * Maps game progress for SQLite: chosen character, best score, ad and cross-marketing counters,
 * and a saved round's score, emblem and ball data.
 */
using SQLite;

// The saved row of the table datas (one row, id 1 = rowid 1).
public class datas
{
    [PrimaryKey]
    public int id { get; set; } = 1;

    public int chrnum { get; set; }
    public int highscore { get; set; }
    public int admobcount { get; set; }
    public int crossmarketingcount { get; set; }
    public int savedcurrentscore { get; set; }
    public string savedemblemdatas { get; set; }
    public int savedballcount { get; set; }
    public string savedballsdatas { get; set; }
    public int ihavesaveddata { get; set; }
    public string gotemblems { get; set; }
    public int maxemblemcount { get; set; }
}
