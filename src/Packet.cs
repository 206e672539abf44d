/*
 * Holds one message made of a text header and optional binary attachments, and converts it to and
 * from its wire forms. ParseHeader splits an incoming string into an engine type digit, a packet
 * type digit, an attachment count ending in '-', a namespace starting with '/' and ending at ',',
 * a numeric ack id, and the remaining JSON. ToHeaderString rebuilds that string, and
 * ToTextualPacket wraps it and each attachment in length-prefixed frames. Attachments are
 * collected with AddBinaryAttachment until HasAllAttachments is true; ResolveBinaryPlaceholders
 * then puts them into Json. Each replacement clears IsDecoded, so the next ParseArgumentsOnce
 * decodes the new Json.
 */
using System;
using System.Collections.Generic;
using System.Text;

public sealed class Packet {

    /// <summary>
    /// Key of the JSON objects inside Json that refer to an attachment; such an object must also
    /// carry a "num" field holding the attachment index.
    /// </summary>
    private const string Placeholder = "_placeholder";

    private List<byte[]> attachments;

    public EngineIoPacketType EngineType { get; private set; }

    public PacketType PacketType { get; private set; }

    public int AttachmentCount { get; private set; }

    public int AckId { get; private set; }

    public string Namespace { get; private set; }

    public string Json { get; private set; }

    public string Id { get; private set; }

    /// <summary>
    /// The setter recomputes AttachmentCount from the list, or sets it to 0 for null.
    /// AddBinaryAttachment writes the field directly, so the count announced by the header is kept
    /// while data arrives.
    /// </summary>
    public List<byte[]> Attachments {
        get {
            return attachments;
        }
        set {
            attachments = value;
            AttachmentCount = attachments != null ? attachments.Count : 0;
        }
    }

    /// <summary>
    /// Stays false while no attachment has been added, even when AttachmentCount is 0.
    /// </summary>
    public bool HasAllAttachments {
        get {
            return Attachments != null && Attachments.Count == AttachmentCount;
        }
    }

    public bool IsDecoded { get; private set; }

    public object[] Arguments { get; private set; }

    internal Packet() {
        EngineType = EngineIoPacketType.Unknown;
        PacketType = PacketType.Unknown;
        Json = string.Empty;
    }

    internal Packet(string from) {
        ParseHeader(from);
    }

    internal Packet(EngineIoPacketType engineType, PacketType packetType, string nsp, string json, int attachmentCount = 0, int ackId = 0) {
        EngineType = engineType;
        PacketType = packetType;
        Namespace = nsp;
        Json = json;
        AttachmentCount = attachmentCount;
        AckId = ackId;
    }

    /// <summary>
    /// Once decoding has been attempted, later calls return the cached Arguments, even for a
    /// different codec. A null codec does not mark the packet as decoded. For acks every decoded
    /// value becomes an argument. Otherwise the first element is dropped, so ["chat","hi",1] gives
    /// ["hi",1]. An empty or null decode leaves Arguments unchanged.
    /// </summary>
    public object[] ParseArgumentsOnce(ICodec codec) {
        if (IsDecoded || codec == null) {
            return Arguments;
        }
        IsDecoded = true;
        if (string.IsNullOrEmpty(Json)) {
            return Arguments;
        }
        List<object> list = codec.Decode(Json);
        if (list != null && list.Count > 0) {
            if (PacketType == PacketType.Ack || PacketType == PacketType.BinaryAck) {
                Arguments = list.ToArray();
            } else {
                list.RemoveAt(0);
                Arguments = list.ToArray();
            }
        }
        return Arguments;
    }

    /// <summary>
    /// Returns the text between the first two quote characters after '[' and caches it in Id, so
    /// ["move",3] gives move. Either quote kind ends the token. Later changes to Json do not
    /// refresh the cached value.
    /// </summary>
    public string ParseIdFromJson() {
        if (!string.IsNullOrEmpty(Id)) {
            return Id;
        }
        if (string.IsNullOrEmpty(Json)) {
            return string.Empty;
        }
        if (Json[0] != '[') {
            return string.Empty;
        }
        int index = 1;
        while (Json.Length > index && Json[index] != '"' && Json[index] != '\'') {
            index++;
        }
        if (Json.Length <= index) {
            return string.Empty;
        }
        int start = ++index;
        while (Json.Length > index && Json[index] != '"' && Json[index] != '\'') {
            index++;
        }
        if (Json.Length <= index) {
            return string.Empty;
        }
        return Id = Json.Substring(start, index - start);
    }

    /// <summary>
    /// Returns Json with its first element and the separator after it cut out. For ["chat","hi"],
    /// start is 1 and the scan stops at the comma at 7, so Remove(1,7) leaves ["hi"];
    /// removeArrayMarks then strips the brackets, giving "hi" with its quotes. A one-element array
    /// like ["chat"] returns an empty string.
    /// </summary>
    public string GetEventName(bool removeArrayMarks) {
        if (string.IsNullOrEmpty(Json)) {
            return string.Empty;
        }
        if (Json[0] != '[') {
            return string.Empty;
        }
        int index = 1;
        while (Json.Length > index && Json[index] != '"' && Json[index] != '\'') {
            index++;
        }
        if (Json.Length <= index) {
            return string.Empty;
        }
        int start = index;
        while (Json.Length > index && Json[index] != ',' && Json[index] != ']') {
            index++;
        }
        if (Json.Length <= ++index) {
            return string.Empty;
        }
        string result = Json.Remove(start, index - start);
        if (removeArrayMarks) {
            result = result.Substring(1, result.Length - 2);
        }
        return result;
    }

    /// <summary>
    /// Writes each placeholder object's num value into Json in place of the whole object.
    /// </summary>
    public bool ResolveNumPlaceholders() {
        return ReplacePlaceholders(ReplaceWithNum);
    }

    /// <summary>
    /// Refuses to run until every announced attachment is present. An index outside the list is
    /// written as null and makes the result false, but the loop goes on. Otherwise the object
    /// becomes a quoted base64 string, e.g. attachment bytes 1,2,3 give "AQID". String.Replace
    /// swaps every identical occurrence at once.
    /// </summary>
    public bool ResolveBinaryPlaceholders() {
        if (!HasAllAttachments) {
            return false;
        }
        bool allInRange = true;
        bool replaced = ReplacePlaceholders((placeholder, obj) => {
            int num = Convert.ToInt32(obj["num"]);
            if (num < 0 || num >= Attachments.Count) {
                allInRange = false;
                Json = Json.Replace(placeholder, "null");
                IsDecoded = false;
                return;
            }
            Json = Json.Replace(placeholder, string.Format("\"{0}\"", Convert.ToBase64String(Attachments[num])));
            IsDecoded = false;
        });
        return replaced && allInRange;
    }

    private void ReplaceWithNum(string placeholder, Dictionary<string, object> obj) {
        int num = Convert.ToInt32(obj["num"]);
        Json = Json.Replace(placeholder, num.ToString());
        IsDecoded = false;
    }

    /// <summary>
    /// Each pass searches Json from the start, so onFound must remove the found text from Json or
    /// the same object is found again. The object spans from the nearest '{' before the key to the
    /// first '}' after it, so it must not contain nested braces. A malformed object stops the loop
    /// with false, and replacements already made stay in Json. With no placeholders the result is
    /// true.
    /// </summary>
    private bool ReplacePlaceholders(Action<string, Dictionary<string, object>> onFound) {
        if (string.IsNullOrEmpty(Json)) {
            return false;
        }
        for (int pos = Json.IndexOf(Placeholder); pos >= 0; pos = Json.IndexOf(Placeholder)) {
            int start = pos;
            while (start >= 0 && Json[start] != '{') {
                start--;
            }
            if (start < 0) {
                return false;
            }
            int end = pos;
            while (Json.Length > end && Json[end] != '}') {
                end++;
            }
            if (Json.Length <= end) {
                return false;
            }
            string text = Json.Substring(start, end - start + 1);
            bool success = false;
            Dictionary<string, object> obj = JsonParser.Decode(text, ref success) as Dictionary<string, object>;
            if (!success) {
                return false;
            }
            object value;
            if (!obj.TryGetValue(Placeholder, out value) || !(bool)value) {
                return false;
            }
            if (!obj.TryGetValue("num", out value)) {
                return false;
            }
            onFound(text, obj);
        }
        return true;
    }

    /// <summary>
    /// A packet with attachments but Unknown types is promoted to Message and BinaryEvent, and
    /// those values are stored back on the packet. For a binary event with 2 attachments, namespace
    /// /chat, ack 5 and Json ["a"], the digits are followed by 2-/chat,5["a"]. The namespace is
    /// followed by a comma, but the ack id is not.
    /// </summary>
    internal string ToHeaderString() {
        StringBuilder builder = new StringBuilder();
        if (EngineType == EngineIoPacketType.Unknown && AttachmentCount > 0) {
            EngineType = EngineIoPacketType.Message;
        }
        if (EngineType != EngineIoPacketType.Unknown) {
            builder.Append(((int)EngineType).ToString());
        }
        if (PacketType == PacketType.Unknown && AttachmentCount > 0) {
            PacketType = PacketType.BinaryEvent;
        }
        if (PacketType != PacketType.Unknown) {
            builder.Append(((int)PacketType).ToString());
        }
        if (PacketType == PacketType.BinaryEvent || PacketType == PacketType.BinaryAck) {
            builder.Append(AttachmentCount.ToString());
            builder.Append("-");
        }
        bool needComma = false;
        if (Namespace != "/") {
            builder.Append(Namespace);
            needComma = true;
        }
        if (AckId != 0 || PacketType == PacketType.Ack || PacketType == PacketType.BinaryAck) {
            if (needComma) {
                builder.Append(",");
                needComma = false;
            }
            builder.Append(AckId.ToString());
        }
        if (!string.IsNullOrEmpty(Json)) {
            if (needComma) {
                builder.Append(",");
                needComma = false;
            }
            builder.Append(Json);
        }
        return builder.ToString();
    }

    /// <summary>
    /// Both checks apply only when some attachments are expected or present, and they throw rather
    /// than send a header whose count disagrees with the data.
    /// </summary>
    internal byte[] ToTextualPacket() {
        if (AttachmentCount != 0 || (Attachments != null && Attachments.Count != 0)) {
            if (Attachments == null) {
                throw new ArgumentException("packet.Attachments are null!");
            }
            if (AttachmentCount != Attachments.Count) {
                throw new ArgumentException("packet.AttachmentCount != packet.Attachments.Count. Use the packet.AddAttachment function to add data to a packet!");
            }
        }
        string header = ToHeaderString();
        byte[] headerBytes = Encoding.UTF8.GetBytes(header);
        // Result layout is the header frame followed by one frame per attachment, each attachment
        // frame carrying the extra byte 4 before its data.
        byte[] result = BuildFrame(headerBytes, PayloadEncoding.Textual, null);
        if (AttachmentCount != 0) {
            int offset = result.Length;
            List<byte[]> frames = new List<byte[]>(AttachmentCount);
            int extraLength = 0;
            for (int i = 0; i < AttachmentCount; i++) {
                byte[] frame = BuildFrame(Attachments[i], PayloadEncoding.Binary, new byte[] { 4 });
                frames.Add(frame);
                extraLength += frame.Length;
            }
            // The array grows once, to the summed frame length, and the frames are then copied in
            // order.
            Array.Resize(ref result, result.Length + extraLength);
            for (int i = 0; i < AttachmentCount; i++) {
                byte[] frame = frames[i];
                Array.Copy(frame, 0, result, offset, frame.Length);
                offset += frame.Length;
            }
        }
        return result;
    }

    /// <summary>
    /// Frame layout is the encoding byte, then each decimal digit of the payload length as a byte
    /// value 0–9, then 255, then the prefix and data. The length includes the prefix. A 3-byte
    /// attachment with prefix 4 has length 4 and gives 1,4,255,4 followed by the three data bytes.
    /// </summary>
    private byte[] BuildFrame(byte[] data, PayloadEncoding encoding, byte[] prefix) {
        int prefixLength = prefix != null ? prefix.Length : 0;
        string lengthText = (data.Length + prefixLength).ToString();
        byte[] lengthDigits = new byte[lengthText.Length];
        for (int i = 0; i < lengthText.Length; i++) {
            lengthDigits[i] = (byte)char.GetNumericValue(lengthText[i]);
        }
        byte[] frame = new byte[data.Length + lengthDigits.Length + 2 + prefixLength];
        frame[0] = (byte)encoding;
        for (int i = 0; i < lengthDigits.Length; i++) {
            frame[1 + i] = lengthDigits[i];
        }
        int index = 1 + lengthDigits.Length;
        frame[index++] = 255;
        if (prefix != null && prefix.Length > 0) {
            Array.Copy(prefix, 0, frame, index, prefix.Length);
            index += prefix.Length;
        }
        Array.Copy(data, 0, frame, index, data.Length);
        return frame;
    }

    /// <summary>
    /// Null or empty input is ignored. Without copyFull the first byte is dropped, so 5 incoming
    /// bytes store the last 4. AttachmentCount is not changed here.
    /// </summary>
    internal void AddBinaryAttachment(byte[] data, bool copyFull) {
        if (data == null || data.Length == 0) {
            return;
        }
        if (attachments == null) {
            attachments = new List<byte[]>();
        }
        if (copyFull) {
            Attachments.Add(data);
        } else {
            byte[] buffer = new byte[data.Length - 1];
            Array.Copy(data, 1, buffer, 0, data.Length - 1);
            Attachments.Add(buffer);
        }
    }

    /// <summary>
    /// The copy shares the same attachments list, assigned to the field so the count is not
    /// recomputed. Arguments and IsDecoded are not copied, so the clone decodes again on first use.
    /// </summary>
    internal Packet Clone() {
        return new Packet(EngineType, PacketType, Namespace, Json, 0, AckId) {
            Id = Id,
            AttachmentCount = AttachmentCount,
            attachments = attachments
        };
    }

    /// <summary>
    /// The first character is cast to EngineType whatever it is; char.GetNumericValue returns -1
    /// for a non-digit. After the type digits of a binary event, 2-/chat,7["x"] gives
    /// AttachmentCount 2, Namespace /chat, AckId 7 and Json ["x"].
    /// </summary>
    internal void ParseHeader(string from) {
        int index = 0;
        EngineType = (EngineIoPacketType)(int)char.GetNumericValue(from, index++);
        if (from.Length > index && char.GetNumericValue(from, index) >= 0d) {
            PacketType = (PacketType)(int)char.GetNumericValue(from, index++);
        } else {
            PacketType = PacketType.Unknown;
        }
        if (PacketType == PacketType.BinaryEvent || PacketType == PacketType.BinaryAck) {
            // Without '-', the rest of the string is taken as the count; a failed parse leaves 0.
            int end = from.IndexOf('-', index);
            if (end == -1) {
                end = from.Length;
            }
            int count = 0;
            int.TryParse(from.Substring(index, end - index), out count);
            AttachmentCount = count;
            index = end + 1;
        }
        // A namespace with no comma consumes the rest of the string, leaving Json empty. Without a
        // leading '/' the namespace defaults to "/".
        if (from.Length > index && from[index] == '/') {
            int end = from.IndexOf(',', index);
            if (end == -1) {
                end = from.Length;
            }
            Namespace = from.Substring(index, end - index);
            index = end + 1;
        } else {
            Namespace = "/";
        }
        // Any digits that directly follow the namespace or type digits are read as the ack id.
        if (from.Length > index && char.GetNumericValue(from[index]) >= 0d) {
            int start = index++;
            while (from.Length > index && char.GetNumericValue(from[index]) >= 0d) {
                index++;
            }
            int ackId = 0;
            int.TryParse(from.Substring(start, index - start), out ackId);
            AckId = ackId;
        }
        if (from.Length > index) {
            Json = from.Substring(index);
        } else {
            Json = string.Empty;
        }
    }

    public override string ToString() {
        return Json;
    }

    /// <summary>
    /// Value written as the first byte of each frame by BuildFrame.
    /// </summary>
    private enum PayloadEncoding : byte {
        Textual = 0,
        Binary = 1,
    }

    internal void AddBinaryData(byte[] data, bool copyFull) { AddBinaryAttachment(data, copyFull); }

    public bool IsComplete() { return HasAllAttachments; }

    public PacketType GetSocketPacketType() { return PacketType; }

    /// <summary>
    /// Produces the same bytes as ToTextualPacket.
    /// </summary>
    internal byte[] ToBinaryPacket() { return ToTextualPacket(); }
}
