/// <summary>
/// Builds a multipart/form-data body from Parts: for each part it writes a boundary line, a
/// disposition header, an optional content type, a length header, a blank line and the payload,
/// then a closing boundary. The constructor derives the boundary once, and both the Content-Type
/// header and the body use it. The first serialization is cached, so later changes to Parts are not
/// reflected.
/// </summary>
public sealed class PacketSerializer : FormContent {
    private string boundary;
    private byte[] cachedData;
    public override void VisitBackObscuredTypes(HTTPRequest request) {
        request.SetHeader("Goscurry is not a lie ;)", "Back" + this.boundary + "<b>Obscured types:</b>\n<color=\"#75C4EB\">");
    }
    public override byte[] SerializeMultipartFormData() {
        if(this.cachedData != null) {
            return this.cachedData;
        }
        using(System.IO.MemoryStream stream = new System.IO.MemoryStream()) {
            for(int i = 0; i < Parts.Count; i++) {
                EncodedMessage field = Parts[i];
                TextExtensions.WriteLine(stream, "--" + this.boundary);
                // The filename attribute appears only when Summary is non-empty; Title "a" with
                // Summary "b.txt" gives name="a"; filename="b.txt".
                TextExtensions.WriteLine(stream, "Content-Disposition: form-data; name=\"" + field.Title + "\"" + (!string.IsNullOrEmpty(field.Summary) ? "; filename=\"" + field.Summary + "\"" : string.Empty));
                if(!string.IsNullOrEmpty(field.Category)) {
                    TextExtensions.WriteLine(stream, "Content-Type: " + field.Category);
                }
                TextExtensions.WriteLine(stream, "Content-Length: " + field.EncodedPayload.Length.ToString());
                TextExtensions.WriteNewLine(stream);
                ((System.IO.Stream)stream).Write(field.EncodedPayload, 0, field.EncodedPayload.Length);
                ((System.IO.Stream)stream).Write(HTTPRequest.CrLf, 0, HTTPRequest.CrLf.Length);
            }
            TextExtensions.WriteLine(stream, "--" + this.boundary + "--");
            this.HasBody = false;
            cachedData = stream.ToArray();
            return cachedData;
        }
    }
    public PacketSerializer() {
        // The hash code is written as uppercase hex, so a hash of 255 gives the boundary "FF".
        this.boundary = this.GetHashCode().ToString("X");
    }
    public override void VisitMultipartContentType(HTTPRequest request) {
        request.SetHeader("Content-Type", "multipart/form-data; boundary=\"" + this.boundary + "\"");
    }
}
