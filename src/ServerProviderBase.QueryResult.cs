/*
 * Turns a JSON query response into rows of text cells looked up by column name, and builds signed
 * Unity WWWForm uploads. QueryResult reads each element of a JSON array as one row, pairs its
 * values by position with the report's ParameterNames, and wraps each row's lowercased
 * name-to-cell map in a ValueRow. CellValue gives access to one cell's raw text and its numeric
 * parses. RequestForm sorts a form's text entries, copies them and any BinaryPart attachments into
 * a WWWForm, and then adds an MD5 digest field computed from text built over the entries followed
 * by a static signing key.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using SimpleJSON;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

public abstract partial class ServerProviderBase : MonoBehaviour
{
    public partial class CellValue
    {
        /// <summary>
        /// Virtual so subclasses can change the text form. The default delegates to the AsRawText17
        /// helper rather than returning rawValue directly as ToText does.
        /// </summary>
        public virtual string AsText() { return AsRawText17(); }
        /// <summary>
        /// Parses with the current culture's number format. Non-numeric text throws
        /// FormatException, and a null rawValue throws ArgumentNullException.
        /// </summary>
        public float AsFloat() { return float.Parse(rawValue); }
        public string ToText() { return rawValue; }
        public string ToRawText() { return rawValue; }
        /// <summary>
        /// Same parse as ParseCount. "42" gives 42, while "4.2" or text outside the int range
        /// throws.
        /// </summary>
        public int AsInt() { return int.Parse(rawValue); }
        /// <summary>
        /// Virtual display hook whose default is the unchanged raw string.
        /// </summary>
        public virtual string ToDisplayText() { return RawString(); }
        /// <summary>
        /// Virtual key form whose default delegates to the AsRawText6 helper.
        /// </summary>
        public virtual string AsKey() { return AsRawText6(); }
        public int ParseCount() { return int.Parse(rawValue); }
        public string RawString() { return rawValue; }
    }


    /// <summary>
    /// One result row, mapping a lowercased column name to its cell.
    /// </summary>
    public class ValueRow
    {
        /// <summary>
        /// Holds the dictionary passed to the constructor by reference, so later changes by the
        /// caller are visible here. Lookups lowercase the key, so they match only if stored keys
        /// are lowercase too, which QueryResult ensures.
        /// </summary>
        readonly Dictionary<string, CellValue> cells;

        /// <summary>
        /// A missing key logs a warning and then still indexes the dictionary, which throws
        /// KeyNotFoundException. The warning only comes before the exception and does not replace
        /// it. For example, row["ID"] finds the "id" cell.
        /// </summary>
        public CellValue this[string key]
        {
            get
            {
                if (!cells.ContainsKey(key.ToLower()))
                {
                    Logger.LogWarning("there no data for key " + key.ToLower());
                }
                return cells[key.ToLower()];
            }
        }

        /// <summary>
        /// Every Get*Cell method below does the same lookup as the indexer, with the same throw on
        /// a missing key. They differ only in the text of the warning they log first.
        /// </summary>
        public CellValue GetCell(string key)
        {
            if (!cells.ContainsKey(key.ToLower()))
            {
                Logger.LogWarning("\n" + key.ToLower());
            }
            return cells[key.ToLower()];
        }

        public CellValue GetCellStrict(string key)
        {
            if (!cells.ContainsKey(key.ToLower()))
            {
                Logger.LogWarning("Invalid begin call" + key.ToLower());
            }
            return cells[key.ToLower()];
        }

        public CellValue GetSubscriptionCell(string key)
        {
            if (!cells.ContainsKey(key.ToLower()))
            {
                Logger.LogWarning("subscription" + key.ToLower());
            }
            return cells[key.ToLower()];
        }

        public CellValue GetEscapedCell(string key)
        {
            if (!cells.ContainsKey(key.ToLower()))
            {
                Logger.LogWarning("\\" + key.ToLower());
            }
            return cells[key.ToLower()];
        }

        public CellValue GetDoubleCell(string key)
        {
            if (!cells.ContainsKey(key.ToLower()))
            {
                Logger.LogWarning("ObscuredDouble vs double, " + key.ToLower());
            }
            return cells[key.ToLower()];
        }

        public CellValue GetTabletCell(string key)
        {
            if (!cells.ContainsKey(key.ToLower()))
            {
                Logger.LogWarning("Tablet" + key.ToLower());
            }
            return cells[key.ToLower()];
        }

        /// <summary>
        /// Keeps the given map as is, with no lowercasing here. Callers must supply lowercase keys
        /// or lookups will miss.
        /// </summary>
        public ValueRow(Dictionary<string, CellValue> values) { cells = values; }
    }


    /// <summary>
    /// Immutable list of rows built once from a JSON array. Its many count, empty and row-at
    /// methods all read the same list.
    /// </summary>
    public class QueryResult
    {
        /// <summary>
        /// Every CountRows* method returns this same value.
        /// </summary>
        public int RowCount { get { return rows.Count; } }

        /// <summary>
        /// Every RowAt* method and the int indexer return rows[index]. An index outside
        /// 0..RowCount-1 throws ArgumentOutOfRangeException.
        /// </summary>
        public ValueRow RowAt(int index) { return rows[index]; }

        public ValueRow RowAtIndex(int index) { return rows[index]; }

        public ValueRow RowAtOrder(int index) { return rows[index]; }

        public ValueRow RowAtPosition(int index) { return rows[index]; }

        /// <summary>
        /// IsEmpty and every HasNoRows* and IsRowListEmpty method are true exactly when RowCount is
        /// 0.
        /// </summary>
        public bool HasNoRows() { return rows.Count == 0; }

        /// <summary>
        /// Filled only in the constructor, in the same order as the JSON array, and never changed
        /// afterwards.
        /// </summary>
        readonly List<ValueRow> rows = new List<ValueRow>();
        /// <summary>
        /// Each data[i] is read as an array whose j-th value belongs to ParameterNames[j]. For
        /// example, names ["Id","Name"] and data [["1","a"],["2","b"]] give two rows, and
        /// RowAt(1)["NAME"] holds "b".
        /// </summary>
        public QueryResult(JSONArray data, DiagnosticReport report)
        {
            for (int i = 0; i < data.Count; i++)
            {
                Dictionary<string, CellValue> item = new Dictionary<string, CellValue>();
                // The loop is driven by the name count, not the row array's length, so each row
                // gets exactly one cell per parameter name.
                for (int j = 0; j < report.ParameterNames.Length; j++)
                {
                    // Names are lowercased before Add. Two names differing only in case, such as
                    // "Id" and "ID", make Add throw ArgumentException.
                    item.Add(report.ParameterNames[j].ToLower(), new CellValue((string)data[i].AsArray[j]));
                }
                rows.Add(new ValueRow(item));
            }
        }


        public ValueRow RowAtSlot(int index) { return rows[index]; }

        /// <summary>
        /// True only for exactly one row, as is HasSingleRowB.
        /// </summary>
        public bool HasSingleRow() { return rows.Count == 1; }
        public ValueRow this[int index] { get { return rows[index]; } }

        public int CountRowsA() { return rows.Count; }
        public bool IsRowListEmpty() { return rows.Count == 0; }

        public int CountRowsB() { return rows.Count; }

        public int CountRowsC() { return rows.Count; }

        public int CountRowsD() { return rows.Count; }

        public bool HasNoRowsB() { return rows.Count == 0; }

        public ValueRow RowAtChecked(int index) { return rows[index]; }

        public int CountRowsE() { return rows.Count; }

        public bool HasNoRowsC() { return rows.Count == 0; }

        public ValueRow RowAtFirst(int index) { return rows[index]; }

        public ValueRow RowAtSecond(int index) { return rows[index]; }

        public ValueRow RowAtThird(int index) { return rows[index]; }

        public ValueRow RowAtFourth(int index) { return rows[index]; }

        public ValueRow RowAtFifth(int index) { return rows[index]; }

        public ValueRow RowAtSixth(int index) { return rows[index]; }

        public ValueRow RowAtSeventh(int index) { return rows[index]; }

        public int CountRowsF() { return rows.Count; }

        public bool HasNoRowsD() { return rows.Count == 0; }
        public bool IsEmpty { get { return rows.Count == 0; } }

        public ValueRow RowAtEighth(int index) { return rows[index]; }

        public int CountRowsG() { return rows.Count; }

        public bool HasSingleRowB() { return rows.Count == 1; }

        public int CountRowsH() { return rows.Count; }

        public int CountRowsI() { return rows.Count; }

        public int CountRowsJ() { return rows.Count; }

        public int CountRowsK() { return rows.Count; }

        public int CountRowsL() { return rows.Count; }

        public int CountRowsM() { return rows.Count; }

        public ValueRow RowAtNinth(int index) { return rows[index]; }

        public int CountRowsN() { return rows.Count; }

        public ValueRow RowAtTenth(int index) { return rows[index]; }

        public bool HasNoRowsE() { return rows.Count == 0; }

        public int CountRowsO() { return rows.Count; }

        public ValueRow RowAtEleventh(int index) { return rows[index]; }

        public ValueRow RowAtTwelfth(int index) { return rows[index]; }

        public int CountRowsP() { return rows.Count; }

        public int CountRowsQ() { return rows.Count; }

        public bool HasNoRowsF() { return rows.Count == 0; }

        public ValueRow RowAtThirteenth(int index) { return rows[index]; }

        public ValueRow RowAtFourteenth(int index) { return rows[index]; }

        public ValueRow RowAtFifteenth(int index) { return rows[index]; }
    }


    /// <summary>
    /// An attachment description holding three strings that are set once in the constructor. Its
    /// many getters each return one of them: Data*, ContentType*, or FileName*.
    /// </summary>
    public class BinaryPart
    {
        string fileName;
        string data;
        string contentType;

        public string ContentTypeA() { return contentType; }
        public string DataA() { return data; }
        public string DataB() { return data; }
        public string ContentTypeB() { return contentType; }
        public string DataC() { return data; }
        public string DataD() { return data; }
        public string ContentTypeC() { return contentType; }
        public string ContentTypeD() { return contentType; }
        public string ContentTypeE() { return contentType; }
        public string DataE() { return data; }
        /// <summary>
        /// Note the argument order: data, then contentType, then fileName.
        /// </summary>
        public BinaryPart(string dataValue, string contentTypeValue, string fileNameValue) { data = dataValue; contentType = contentTypeValue; fileName = fileNameValue; }
        public string ContentTypeF() { return contentType; }
        public string ContentTypeG() { return contentType; }
        public string DataF() { return data; }
        public string DataG() { return data; }
        public string DataH() { return data; }
        public string ContentTypeH() { return contentType; }
        public string ContentTypeI() { return contentType; }
        public string ContentTypeJ() { return contentType; }
        public string DataI() { return data; }
        public string DataJ() { return data; }
        public string FileName { get { return fileName; } }
        public string ContentTypeK() { return contentType; }
        public string FileNameA() { return fileName; }
        public string DataK() { return data; }
        public string ContentTypeL() { return contentType; }
        public string FileNameB() { return fileName; }
        public string DataL() { return data; }
        public string ContentTypeM() { return contentType; }
        public string DataM() { return data; }
        public string ContentTypeN() { return contentType; }
        public string DataN() { return data; }
        public string ContentTypeO() { return contentType; }
        public string ContentTypeP() { return contentType; }
        public string ContentTypeQ() { return contentType; }
        public string FileNameC() { return fileName; }
        public string DataO() { return data; }
        public string DataP() { return data; }
        public string FileNameD() { return fileName; }
        public string DataQ() { return data; }
        public string ContentTypeR() { return contentType; }
        public string DataR() { return data; }
        public string ContentTypeS() { return contentType; }
        public string ContentTypeT() { return contentType; }
        public string DataS() { return data; }
        public string FileNameE() { return fileName; }
        public string ContentTypeU() { return contentType; }
        public string FileNameF() { return fileName; }
        public string DataT() { return data; }
        public string FileNameG() { return fileName; }
        public string DataU() { return data; }
        public string FileNameH() { return fileName; }
        public string DataV() { return data; }
        public string FileNameI() { return fileName; }
        public string FileNameJ() { return fileName; }
        public string DataW() { return data; }
        public string ContentTypeV() { return contentType; }
        public string FileNameK() { return fileName; }
        public string ContentTypeW() { return contentType; }
        public string ContentTypeX() { return contentType; }
        public string ContentTypeY() { return contentType; }
        public string FileNameL() { return fileName; }
        public string FileNameM() { return fileName; }
        public string DataX() { return data; }
        public string DataY() { return data; }
        public string DataZ() { return data; }
        public string FileNameN() { return fileName; }
        public string FileNameO() { return fileName; }
        public string FileNameP() { return fileName; }
        public string ContentTypeZ() { return contentType; }
        public string DataAa() { return data; }
        public string DataAb() { return data; }
        public string ContentTypeAa() { return contentType; }
        public string DataAc() { return data; }
        public string ContentTypeAb() { return contentType; }
        public string FileNameQ() { return fileName; }
        public string FileNameR() { return fileName; }
        /// <summary>
        /// The Data string is not file bytes itself. The form builders hand it to FileHelper to
        /// obtain the bytes to upload.
        /// </summary>
        public string Data { get { return data; } }
        public string ContentType { get { return contentType; } }
        public string DataAd() { return data; }
    }


    public partial class RequestForm
    {
        /// <summary>
        /// Cached on first use, so BuildSignedForm2 allocates its comparison delegate only once.
        /// </summary>
        static Comparison<KeyValuePair<string, string>> sortComparer;



        /// <summary>
        /// Appended after all entry text, so the digest depends on it. Both builders use the same
        /// key.
        /// </summary>
        static string signingKey = "SIGNING_KEY_PLACEHOLDER";
        /// <summary>
        /// Sorts form.entries in place, so the caller's form stays reordered after the call. Text
        /// entries feed both the WWWForm and the string that gets hashed. Binary parts are added to
        /// the WWWForm only and never reach the hashed text.
        /// </summary>
        public static WWWForm BuildSignedForm2(RequestForm form)
        {
            // Sorting fixes the order in which entries are added and appended, so it does not
            // depend on insertion order. This must happen before the loop.
            form.entries.Sort(sortComparer ?? (sortComparer = new Comparison<KeyValuePair<string, string>>(CompareKeysOrdinal)));
            WWWForm wwwform = new WWWForm();
            StringBuilder stringBuilder = new StringBuilder();
            for (int i = 0; i < form.entries.Count; i++)
            {
                // One piece is appended per entry, in sorted order, while the same key and value
                // are added as a plain form field.
                stringBuilder.Append(string.Format("array", form.entries[i].Key, form.entries[i].Value));
                wwwform.AddField(form.entries[i].Key, form.entries[i].Value);
            }
            foreach (KeyValuePair<string, BinaryPart> current in form.binaryParts)
            {
                string key = current.Key;
                string s = current.Value.DataF();
                // The bytes come from FileHelper.ReadBytes using the part's data string. The
                // avatar builder uses ReadBytesIfFound instead.
                byte[] bytes = FileHelper.ReadBytes(s);
                string fileName = current.Value.FileName;
                string mimeType = current.Value.ContentTypeP();
                wwwform.AddBinaryData(key, bytes, fileName, mimeType);
            }
            // The key goes last, after all entry pieces, and before hashing.
            stringBuilder.Append(signingKey);
            MD5 mD = MD5.Create();
            // The text is encoded as UTF-8 before hashing, so non-ASCII keys or values hash by
            // their UTF-8 bytes.
            byte[] array = mD.ComputeHash(Encoding.UTF8.GetBytes(stringBuilder.ToString()));
            // BitConverter.ToString writes each byte as an uppercase hex pair joined by hyphens;
            // for example, bytes 0x0A,0xFF give "0A-FF". ToLower then lowers the letters. This
            // field is added after the hash is computed, so it is not part of its own digest.
            wwwform.AddField("DownloadProgress", BitConverter.ToString(array).Replace("WebSocket", string.Empty).ToLower());
            return wwwform;
        }

        /// <summary>
        /// Compares keys only, by UTF-16 code unit, so values are ignored. For example, "Z" (0x5A)
        /// sorts before "a" (0x61), and two equal keys compare as 0.
        /// </summary>
        static int CompareEntriesByKey(KeyValuePair<string, string> left, KeyValuePair<string, string> right)
        {
            return string.Compare(left.Key, right.Key, StringComparison.Ordinal);
        }

        /// <summary>
        /// Follows the same steps as BuildSignedForm2 but with a different comparer, a different
        /// file reader and a different digest field name. Like BuildSignedForm2, it reorders the
        /// caller's entries in place.
        /// </summary>
        public static WWWForm BuildSignedAvatarForm(RequestForm form)
        {
            // Builds a new comparison delegate on each call instead of caching it in sortComparer.
            form.entries.Sort(new Comparison<KeyValuePair<string, string>>(CompareKeysIgnoreCase));
            WWWForm wwwform = new WWWForm();
            StringBuilder stringBuilder = new StringBuilder();
            for (int i = 0; i < form.entries.Count; i++)
            {
                stringBuilder.Append(string.Format("\">Detected: ", form.entries[i].Key, form.entries[i].Value));
                wwwform.AddField(form.entries[i].Key, form.entries[i].Value);
            }
            foreach (KeyValuePair<string, BinaryPart> current in form.binaryParts)
            {
                string key = current.Key;
                string s = current.Value.DataAb();
                // The bytes come from FileHelper.ReadBytesIfFound using the part's data string.
                byte[] bytes = FileHelper.ReadBytesIfFound(s);
                string fileName = current.Value.FileNameI();
                string mimeType = current.Value.ContentTypeH();
                wwwform.AddBinaryData(key, bytes, fileName, mimeType);
            }
            stringBuilder.Append(signingKey);
            MD5 mD = MD5.Create();
            byte[] array = mD.ComputeHash(Encoding.UTF8.GetBytes(stringBuilder.ToString()));
            // The digest goes into a field named "_avatar". It is formed the same way as in
            // BuildSignedForm2: hex pairs from BitConverter.ToString, then Replace, then ToLower.
            wwwform.AddField("_avatar", BitConverter.ToString(array).Replace("A: ", string.Empty).ToLower());
            return wwwform;
        }
    }
}
