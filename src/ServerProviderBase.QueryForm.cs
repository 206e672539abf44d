/*
 * Turns a query description into a signed WWWForm: the constructor stores the table, field names,
 * optional where conditions, order fields and limit, and ToSelectForm gathers them as named
 * parameters before passing them to RequestForm.BuildSignedForm.
 */
using UnityEngine;
using System.Text;

public abstract partial class ServerProviderBase : MonoBehaviour {

    #region MyServerCalls

    public partial class DiagnosticReport {
        public DiagnosticReport(string pageUrl, string[] fieldValues, ServerConnection[] seqWhereFieldItems, string[] seqOrderFields, int? seqLimit) {
            label = pageUrl;
            ParameterNames = fieldValues;
            connections = seqWhereFieldItems;
            details = seqOrderFields;
            limit = seqLimit;
        }

        public static WWWForm ToSelectForm(DiagnosticReport report) {
            // Signing happens last, over the complete parameter collection.
            return RequestForm.BuildSignedForm(report.BuildBaseParams());
        }

        private RequestForm BuildBaseParams() {
            RequestForm collection = new RequestForm();
            collection.AddField("table", label);

            StringBuilder sb = new StringBuilder();
            sb.Append("[");
            // Field names become a quoted array with commas only between items, so {"id","name"}
            // gives ["id","name"] and an empty array gives []; ParameterNames must not be null,
            // since its Length is read unconditionally.
            for (int i = 0; i < ParameterNames.Length; i++) {
                sb.Append(string.Format("\"{0}\"", ParameterNames[i]));
                if (i < ParameterNames.Length - 1) {
                    sb.Append(",");
                }
            }
            sb.Append("]");

            collection.AddField("fields", sb.ToString());

            // Where, order and limit are optional: a null value leaves its key out of the form.
            if (connections != null) {
                collection.AddField("where", ServerConnection.JoinAsJsonArray(connections));
            }
            if (details != null) {
                StringBuilder sb2 = new StringBuilder();
                sb2.Append("[");
                // Order fields use the same quoted-array format as the field names.
                for (int i = 0; i < details.Length; i++) {
                    sb2.Append(string.Format("\"{0}\"", details[i]));
                    if (i < details.Length - 1) {
                        sb2.Append(",");
                    }
                }
                sb2.Append("]");
                collection.AddField("order", sb2.ToString());
            }
            if (limit != null) {
                collection.AddField("limit", limit.Value);
            }
            return collection;
        }
    }

    #endregion
}
