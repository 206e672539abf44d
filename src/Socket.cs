using System;
using System.Collections.Generic;

/// <summary>
/// A socket bound to one namespace of a <see cref="SocketManager"/>.
/// </summary>
public sealed class Socket : IEventEmitter
{
	/// <summary>
	/// The manager that owns this socket.
	/// </summary>
	public SocketManager Manager { get; private set; }

	/// <summary>
	/// The namespace, including the leading '/'.
	/// </summary>
	public string NamespaceName { get; private set; }

	/// <summary>
	/// Returns the current connection status.
	/// </summary>
	public System.Boolean IsConnected { get; private set; }

	/// <summary>
	/// Default value passed to the event table when a listener is registered without an explicit flag.
	/// </summary>
	public System.Boolean IsPersistent { get; set; }

	private Dictionary<int, IAckCallback> ackCallbacks;

	private EventTable eventTable;

	private List<object> arguments = new List<object>();

	internal Socket(string namespaceName, SocketManager manager)
	{
		NamespaceName = namespaceName;
		Manager = manager;
		IsConnected = false;
		IsPersistent = true;
		eventTable = new EventTable(this);
	}

	/// <summary>
	/// Open a connection to the namespace.
	/// </summary>
	void IEventEmitter.Open()
	{
		if (Manager.State == SocketManager.ConnectionState.Open)
		{
			OnSocketOpened(Manager.RootNamespace, null, new object[0]);
		}
		else
		{
			Manager.RootNamespace.Off("connect", new Handler2(OnSocketOpened));
			Manager.RootNamespace.On("connect", new Handler2(OnSocketOpened));

			if (Manager.Options.AutoConnect && Manager.State == SocketManager.ConnectionState.Initial)
			{
				Manager.Open2();
			}
		}
	}

	private void OnSocketOpened(Socket socket, Packet packet, params object[] args)
	{
		if (NamespaceName != "/")
		{
			((IManagerHost)Manager).SendPacket(new Packet(EngineIoPacketType.Message, PacketType.Connect, NamespaceName, string.Empty, 0, 0));
		}

		IsConnected = true;
	}

	/// <summary>
	/// Disconnect from the namespace and remove this socket from the manager.
	/// </summary>
	public void Disconnect()
	{
		((IEventEmitter)this).Disconnect(true);
	}

	void IEventEmitter.Disconnect(bool remove)
	{
		if (IsConnected)
		{
			Packet packet = new Packet(EngineIoPacketType.Message, PacketType.Disconnect, NamespaceName, string.Empty, 0, 0);
			((IManagerHost)Manager).SendPacket(packet);

			IsConnected = false;
			((IEventEmitter)this).OnPacket(packet);
		}

		if (ackCallbacks != null)
		{
			ackCallbacks.Clear();
		}

		if (remove)
		{
			eventTable.ClearHandlers();
			((IManagerHost)Manager).RemoveSocket(this);
		}
	}

	/// <summary>
	/// Send an event with the given arguments.
	/// </summary>
	/// <returns>This <see cref="Socket"/> instance for building up a call chain.</returns>
	public Socket Emit(string eventName, params object[] args)
	{
		return Emit(eventName, (IAckCallback)null, args);
	}

	/// <summary>
	/// Send an event with the given arguments and call the callback when the server acknowledges it.
	/// Byte array arguments are sent as binary attachments.
	/// </summary>
	/// <returns>This <see cref="Socket"/> instance for building up a call chain.</returns>
	public Socket Emit(string eventName, IAckCallback callback, params object[] args)
	{
		bool isBlacklisted = EnumNames.IsBlacklisted(eventName);
		if (isBlacklisted)
		{
			throw new ArgumentException("Blacklisted event: " + eventName);
		}

		arguments.Clear();
		arguments.Add(eventName);

		List<byte[]> attachments = null;
		if (args != null && args.Length > 0)
		{
			int placeholderCounter = 0;
			for (int i = 0; i < args.Length; i++)
			{
				byte[] binData = args[i] as byte[];
				if (binData != null)
				{
					if (attachments == null)
					{
						attachments = new List<byte[]>();
					}

					arguments.Add(new Dictionary<string, object> { { "_placeholder", true }, { "num", placeholderCounter++ } });
					attachments.Add(binData);
				}
				else
				{
					arguments.Add(args[i]);
				}
			}
		}

		string payload = null;
		try
		{
			payload = Manager.Parser.Encode(arguments);
		}
		catch (Exception ex)
		{
			((IEventEmitter)this).EmitError(ErrorCode.Internal, "Error while encoding payload: " + ex.Message + " " + ex.StackTrace);
			return this;
		}

		arguments.Clear();

		if (payload == null)
		{
			throw new ArgumentException("Encoding the arguments to JSON failed!");
		}

		int id = 0;
		if (callback != null)
		{
			id = Manager.NextId;

			if (ackCallbacks == null)
			{
				ackCallbacks = new Dictionary<int, IAckCallback>();
			}

			ackCallbacks[id] = callback;
		}

		Packet packet = new Packet(EngineIoPacketType.Message, attachments == null ? PacketType.Event : PacketType.BinaryEvent, NamespaceName, payload, 0, id);

		if (attachments != null)
		{
			packet.Attachments = attachments;
		}

		((IManagerHost)Manager).SendPacket(packet);

		return this;
	}

	/// <summary>
	/// Send an acknowledgement for a received event packet.
	/// </summary>
	/// <returns>This <see cref="Socket"/> instance for building up a call chain.</returns>
	public Socket EmitAck(Packet originalPacket, params object[] args)
	{
		if (originalPacket == null)
		{
			throw new ArgumentNullException("originalPacket == null!");
		}

		if (originalPacket.PacketType != PacketType.Event && originalPacket.PacketType != PacketType.BinaryEvent)
		{
			throw new ArgumentException("Wrong packet - you can't send an Ack for a packet with id == 0 and SocketIOEvent != Event or SocketIOEvent != BinaryEvent!");
		}

		arguments.Clear();
		if (args != null && args.Length > 0)
		{
			arguments.AddRange(args);
		}

		string payload = null;
		try
		{
			payload = Manager.Parser.Encode(arguments);
		}
		catch (Exception ex)
		{
			((IEventEmitter)this).EmitError(ErrorCode.Internal, "Error while encoding payload: " + ex.Message + " " + ex.StackTrace);
			return this;
		}

		if (payload == null)
		{
			throw new ArgumentException("Encoding the arguments to JSON failed!");
		}

		// The answer has no attachments, so it is a plain Ack for a binary event too (a BinaryAck needs one or more).
		Packet packet = new Packet(EngineIoPacketType.Message, PacketType.Ack, NamespaceName, payload, 0, originalPacket.AckId);

		((IManagerHost)Manager).SendPacket(packet);

		return this;
	}

	/// <summary>
	/// Register a listener for the given event.
	/// </summary>
	public void On(string eventName, Handler2 callback)
	{
		eventTable.AddPatternListener(eventName, callback, false, IsPersistent);
	}

	public void On(PacketType type, Handler2 callback)
	{
		string eventName = EnumNames.GetName(type);
		eventTable.AddPatternListener(eventName, callback, false, IsPersistent);
	}

	public void On(string eventName, Handler2 callback, bool persistent)
	{
		eventTable.AddPatternListener(eventName, callback, false, persistent);
	}

	public void On(PacketType type, Handler2 callback, bool persistent)
	{
		string eventName = EnumNames.GetName(type);
		eventTable.AddPatternListener(eventName, callback, false, persistent);
	}

	/// <summary>
	/// Register a listener that is called only once for the given event.
	/// </summary>
	public void Once(string eventName, Handler2 callback)
	{
		eventTable.AddPatternListener(eventName, callback, true, IsPersistent);
	}

	public void Once(PacketType type, Handler2 callback)
	{
		eventTable.AddPatternListener(EnumNames.GetName(type), callback, true, IsPersistent);
	}

	public void Once(string eventName, Handler2 callback, bool persistent)
	{
		eventTable.AddPatternListener(eventName, callback, true, persistent);
	}

	public void Once(PacketType type, Handler2 callback, bool persistent)
	{
		eventTable.AddPatternListener(EnumNames.GetName(type), callback, true, persistent);
	}

	/// <summary>
	/// Remove all listeners.
	/// </summary>
	public void Off()
	{
		eventTable.ClearHandlers();
	}

	/// <summary>
	/// Remove all listeners of the given event.
	/// </summary>
	public void Off(string eventName)
	{
		eventTable.RemoveListeners(eventName);
	}

	public void Off(PacketType type)
	{
		Off(EnumNames.GetName(type));
	}

	/// <summary>
	/// Remove the given listener of the given event.
	/// </summary>
	public void Off(string eventName, Handler2 callback)
	{
		eventTable.RemoveHandler(eventName, callback);
	}

	public void Off(PacketType type, Handler2 callback)
	{
		eventTable.RemoveHandler(EnumNames.GetName(type), callback);
	}

	void IEventEmitter.OnPacket(Packet packet)
	{
		switch (packet.PacketType)
		{
			case PacketType.Disconnect:
				if (IsConnected)
				{
					IsConnected = false;
					Disconnect();
				}
				break;

			case PacketType.Error:
				bool success = false;
				object errorJson = JsonParser.Decode(packet.Json, ref success);
				Dictionary<string, object> errorData = errorJson as Dictionary<string, object>;
				if (success)
				{
					// A namespace's refusal comes as a plain string (44/nsp,"Not authorized").
					ServiceError error = errorData == null ? new ServiceError(ErrorCode.Custom, errorJson as string)
						: new ServiceError((ErrorCode)Convert.ToInt32(errorData["code"]), errorData["message"] as string);

					eventTable.EmitEvent(EnumNames.GetName(PacketType.Error), packet, new object[] { error });

					return;
				}
				break;
		}

		eventTable.HandleMessageEvent(packet);

		if (packet.PacketType == PacketType.Ack || packet.PacketType == PacketType.BinaryAck)
		{
			if (ackCallbacks != null)
			{
				IAckCallback ackCallback = null;
				if (ackCallbacks.TryGetValue(packet.AckId, out ackCallback) && ackCallback != null)
				{
					try
					{
						ackCallback.Invoke(this, packet, packet.ParseArgumentsOnce(Manager.Parser));
					}
					catch (Exception ex)
					{
						HttpManager.ActiveLogger.Exception("Socket", "ackCallback", ex);
					}
				}

				ackCallbacks.Remove(packet.AckId);
			}
		}
	}

	void IEventEmitter.EmitEvent(PacketType type, params object[] args)
	{
		((IEventEmitter)this).EmitEvent(EnumNames.GetName(type), args);
	}

	void IEventEmitter.EmitEvent(string eventName, params object[] args)
	{
		if (!string.IsNullOrEmpty(eventName))
		{
			eventTable.EmitEvent(eventName, null, args);
		}
	}

	void IEventEmitter.EmitError(ErrorCode code, string message)
	{
		((IEventEmitter)this).EmitEvent(PacketType.Error, new object[] { new ServiceError(code, message) });
	}
}
