/*
 * Tightens the base handler's deserialization check by rejecting any request whose type code
 * neither the resolver supports nor a converter handles, before base validation runs.
 */
using System;
using System.Linq;
using System.Globalization;

public class ValidatingMessageHandler : MessageHandlerBase {
    public ValidatingMessageHandler(ConnectionSettings settings, HandlerFactory factory, ChannelOptions options, int order) :
        base(settings, factory, options, order) {
    }

    protected override void ValidateDeserializableType(EventPayload request, IEventListener listener, int index) {
        // Converters are scanned only when the resolver rejects the code.
        if (!TypeCodeResolver.IsSupported(request.TypeCode) && !(from converter in ValidationRules.Converters
                                                                 where converter.CanConvert(request.TypeCode) select converter).Any<Converter>()) {
            throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Type '{0}' cannot be deserialized because it does not have a default constructor or a type converter.", new object[]
            {
                request.TypeCode
            }));
        }
        // Reached only for accepted codes, so the base checks still apply.
        base.ValidateDeserializableType(request, listener, index);
    }
}
