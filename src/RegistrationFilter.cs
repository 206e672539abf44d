/*
 * Wraps a HandlerFactory and returns only the registrations it reports as active.
 */
using System;
using System.Linq;
using System.Collections.Generic;

public sealed class RegistrationFilter : RegistrationProvider {

	public override IEnumerable<EventKey> GetRegistrations(Type type, object context) {
		// Where is lazy, so IsActive is checked when the caller enumerates the result.
		return (handlerFactory.GetRegistrations(type, context).Where(registration => registration.IsActive));
	}
	
	public RegistrationFilter(HandlerFactory factory) {
		handlerFactory = factory;
	}
	
	private readonly HandlerFactory handlerFactory;
	
}
