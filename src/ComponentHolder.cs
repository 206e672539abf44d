/*
 * Keeps a component type, an object name, a label, a key and two flags, and creates a Unity
 * GameObject from them on demand. Each Ensure method makes that GameObject only while the stored
 * instance is null. It names the object from objectName and adds one component of componentType.
 * Each Destroy or Release method destroys the object and clears the field, so a later Ensure call
 * builds a fresh one. The many getters and setters with different names all read or write the same
 * seven fields, so a value written through one is seen through any other.
 */
using System.Diagnostics;

public sealed class ComponentHolder
{
    /// <summary>
    /// Hiding the backing fields from the debugger's variable view means the public properties
    /// (Active, ComponentType, ObjectName, Label, Key, Ready, Instance) are what show up when
    /// inspecting a holder.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private System.Boolean active;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private System.Type componentType;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private System.String objectName;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private System.String label;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private System.String key;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private System.Boolean ready;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private UnityEngine.GameObject instance;
    public UnityEngine.GameObject GetInstance()
    {
        return instance;
    }

    public string Label
    {
        get
        {
            return label;
        }
        set {
        	label = value;
        }
    }


    /// <summary>
    /// The Has* methods all compare the shared instance field with null through Unity's overloaded
    /// equality. A GameObject destroyed elsewhere therefore reports false here, even though the
    /// field still holds the reference.
    /// </summary>
    public bool HasAttachedInstance()
    {
        if(GetSpawnedInstance()!=null){
            return true;
        }else{
            return false;
        }

    }

    public bool GetActive()
    {
        return active;
    }

    public void SetComponentType(System.Type value)
    {
        componentType = value;
    }

    public string GetLabel()
    {
        return label;
    }

    public bool GetReady()
    {
        return ready;
    }

    public void SetInstance(UnityEngine.GameObject value)
    {
        instance = value;
    }

    public bool CheckReady()
    {
        return ready;
    }

    public void SetLabel(System.String value)
    {
        label = value;
    }

    /// <summary>
    /// Example: a holder built with typeof(Rigidbody) and "Crate" gets a GameObject named "Crate"
    /// with one Rigidbody on the first call. A second call returns early, so there is still one
    /// object with one component. The null check is what keeps repeated calls from stacking
    /// objects.
    /// </summary>
    public void EnsureObjectAttached()
    {
        if(GetPrimaryHandle()!=null){
            return;
        }

        // The instance is stored before AddComponent runs, so the following read through a
        // different getter sees the object just created.
        SetInstance(new UnityEngine.GameObject(GetObjectNameOwned()));
        
        GetPrimaryInstance().AddComponent(GetComponentTypeOwned());
    }

    public bool GetReadyState()
    {
        return ready;
    }

    public string GetKeyValue()
    {
        return key;
    }

    public bool HasStoredInstance()
    {
        if(GetStoredInstance()!=null){
            return true;
        }else{
            return false;
        }

    }

    public string GetKeyText()
    {
        return key;
    }

    public bool ReadReadyFlag()
    {
        return ready;
    }

    public void SetKeyText(System.String value)
    {
        key = value;
    }

    /// <summary>
    /// Changing objectName (or componentType through its setters) after creation does not touch the
    /// existing GameObject. The new value only applies the next time an Ensure call finds the
    /// instance null.
    /// </summary>
    public void SetObjectName(System.String value)
    {
        objectName = value;
    }

    public UnityEngine.GameObject GetInstanceHandle()
    {
        return instance;
    }

    /// <summary>
    /// Assigning an instance from outside makes every Ensure method skip creation, and no
    /// componentType component is added to that object.
    /// </summary>
    public void AssignInstance(UnityEngine.GameObject value)
    {
        instance = value;
    }

    public void AssignKeyText(System.String value)
    {
        key = value;
    }

    public void SetReady(System.Boolean value)
    {
        ready = value;
    }

    /// <summary>
    /// Same create-if-null sequence as the other Ensure methods. It is routed through differently
    /// named accessors that all hit the instance, objectName and componentType fields.
    /// </summary>
    public void EnsureInstanceWithName()
    {
        if(GetPrimaryStored()!=null){
            return;
        }

        SetPrimaryInstance(new UnityEngine.GameObject(GetNameSpawned()));
        
        GetInstanceHandle().AddComponent(GetTypeSpare());
    }

    public void SetKeyName(System.String value)
    {
        key = value;
    }

    public void ReplaceInstance(UnityEngine.GameObject value)
    {
        instance = value;
    }

    /// <summary>
    /// UnityEngine.Object.Destroy defers the actual removal to the end of the current frame.
    /// Clearing the field right away means an Ensure call later in the same frame creates a new
    /// object instead of reusing the dying one.
    /// </summary>
    public void DestroyInstance()
    {
        if(GetInstance()!=null){
            UnityEngine.Object.Destroy(GetOwnedInstance());
            AssignInstance(null);
        }
    }

    /// <summary>
    /// Despite the name, the new GameObject is named from objectName; the label plays no part in
    /// creation.
    /// </summary>
    public void EnsureInstanceAtLabel()
    {
        if(GetCachedInstance()!=null){
            return;
        }

        AssignInstanceAlt(new UnityEngine.GameObject(GetSpawnName()));
        
        GetSpawnedInstance().AddComponent(ComponentType);
    }

    public void SetActiveFlag(System.Boolean value)
    {
        active = value;
    }

    public UnityEngine.GameObject GetCachedInstance()
    {
        return instance;
    }

    public string GetSpawnName()
    {
        return objectName;
    }

    /// <summary>
    /// The name comes from objectName through GetNameSpare, not from the key, and the component
    /// type comes from componentType.
    /// </summary>
    public void EnsureInstanceFromKey()
    {
        if(GetSpawnedInstance()!=null){
            return;
        }

        AssignInstance(new UnityEngine.GameObject(GetNameSpare()));
        
        GetStoredInstance().AddComponent(GetTrackedType());
    }

    public bool IsActiveFlag()
    {
        return active;
    }

    /// <summary>
    /// Checks, stores and adds the component through different aliases of the same instance field.
    /// The sequence is equivalent to EnsureDefaultAttached.
    /// </summary>
    public void EnsureTrackedInstance()
    {
        if(GetOwnedDisplayInstance()!=null){
            return;
        }

        AssignInstanceAlt(new UnityEngine.GameObject(GetNameSpare()));
        
        Instance.AddComponent(GetTypeOwnedAlt());
    }

    public void SetKeyValue(System.String value)
    {
        key = value;
    }

    public bool HasCurrentInstance()
    {
        if(GetCurrentInstance()!=null){
            return true;
        }else{
            return false;
        }

    }

    public System.Type GetComponentTypeValue()
    {
        return componentType;
    }

    /// <summary>
    /// Assigns through the properties, which write straight to the fields. No GameObject is made
    /// here and both flags start false, so an Ensure call is needed before any instance exists.
    /// </summary>
    public ComponentHolder(System.Type componentType,System.String objectName,System.String label,System.String key)
    {
        ComponentType = componentType;
        ObjectName = objectName;
        Label = label;
        Key = key;
    }

    /// <summary>
    /// Reads the name through GetObjectNameOwned and the type through GetTypeOwnedAlt, both plain
    /// reads of objectName and componentType.
    /// </summary>
    public void EnsureDefaultInstance()
    {
        if(Instance!=null){
            return;
        }

        ReplaceInstance(new UnityEngine.GameObject(GetObjectNameOwned()));
        
        GetInstance().AddComponent(GetTypeOwnedAlt());
    }

    public string Key
    {
        get
        {
            return key;
        }
        set {
        	key = value;
        }
    }


    public bool GetReadyValue()
    {
        return ready;
    }

    public System.Type GetTypeForLabel()
    {
        return componentType;
    }

    public System.Type GetTrackedType()
    {
        return componentType;
    }

    public bool HasPrimaryInstance()
    {
        if(GetStoredInstance()!=null){
            return true;
        }else{
            return false;
        }

    }

    public string GetLabelText()
    {
        return label;
    }

    public string GetNameText()
    {
        return objectName;
    }

    public void SetLabelText(System.String value)
    {
        label = value;
    }

    /// <summary>
    /// Creates only when GetInstanceCached reports null, then stores and reads back through other
    /// aliases of the same field.
    /// </summary>
    public void EnsureLabelledInstance()
    {
        if(GetInstanceCached()!=null){
            return;
        }

        SetStoredInstance(new UnityEngine.GameObject(GetNameSpawned()));
        
        GetPrimaryStored().AddComponent(GetTypeSpare());
    }

    public void SetKeyAlt(System.String value)
    {
        key = value;
    }

    public bool Ready
    {
        get
        {
            return ready;
        }
        set {
        	ready = value;
        }
    }


    public void SetTypeAlt(System.Type value)
    {
        componentType = value;
    }

    public void SetActiveAlt(System.Boolean value)
    {
        active = value;
    }

    public void SetActiveFlagAlt(System.Boolean value)
    {
        active = value;
    }

    public void AssignInstanceAlt(UnityEngine.GameObject value)
    {
        instance = value;
    }

    public bool GetActiveAlt()
    {
        return active;
    }

    public string GetKeyAlt()
    {
        return key;
    }

    public void SetReadyAlt(System.Boolean value)
    {
        ready = value;
    }

    public bool Active
    {
        get
        {
            return active;
        }
        set {
        	active = value;
        }
    }


    public void SetInstanceAlt(UnityEngine.GameObject value)
    {
        instance = value;
    }

    public string GetLabelAlt()
    {
        return label;
    }

    public UnityEngine.GameObject GetStoredInstance()
    {
        return instance;
    }

    public void SetStoredInstance(UnityEngine.GameObject value)
    {
        instance = value;
    }

    public UnityEngine.GameObject GetOwnedInstance()
    {
        return instance;
    }

    /// <summary>
    /// If the object was already destroyed elsewhere, Unity's null comparison is false, so Destroy
    /// is skipped and the stale reference stays. Ensure methods still treat it as null and replace
    /// it.
    /// </summary>
    public void DestroyCurrentInstance()
    {
        if(GetPrimaryInstance()!=null){
            UnityEngine.Object.Destroy(GetCurrentInstance());
            SetInstanceCached(null);
        }
    }

    public string GetKeyStored()
    {
        return key;
    }

    public void EnsureInstanceNamed()
    {
        if(GetSpawnedInstance()!=null){
            return;
        }

        SetInstanceSpare(new UnityEngine.GameObject(GetSpawnName()));
        
        GetOwnedDisplayInstance().AddComponent(GetTrackedType());
    }

    public bool HasCurrentObject()
    {
        if(GetPrimaryInstance()!=null){
            return true;
        }else{
            return false;
        }

    }

    public System.Type GetTypeStored()
    {
        return componentType;
    }

    public void SetNameStored(System.String value)
    {
        objectName = value;
    }

    public bool HasStoredObject()
    {
        if(GetStoredInstance()!=null){
            return true;
        }else{
            return false;
        }

    }

    public UnityEngine.GameObject GetDisplayInstance()
    {
        return instance;
    }

    public void SetActiveDisplay(System.Boolean value)
    {
        active = value;
    }

    public string GetLabelDisplay()
    {
        return label;
    }

    public bool HasHandleInstance()
    {
        if(GetInstanceHandle()!=null){
            return true;
        }else{
            return false;
        }

    }

    public void SetNameDisplay(System.String value)
    {
        objectName = value;
    }

    public void EnsureCurrentInstance()
    {
        if(GetInstance()!=null){
            return;
        }

        AssignInstanceAlt(new UnityEngine.GameObject(GetObjectNameLive()));
        
        GetCurrentInstance().AddComponent(GetComponentTypeOwned());
    }

    public bool HasOwnedInstance()
    {
        if(GetInstanceCached()!=null){
            return true;
        }else{
            return false;
        }

    }

    public void SetNameOwned(System.String value)
    {
        objectName = value;
    }

    public System.Type GetComponentTypeOwned()
    {
        return componentType;
    }

    public string ObjectName
    {
        get
        {
            return objectName;
        }
        set {
        	objectName = value;
        }
    }


    public void SetActiveOwned(System.Boolean value)
    {
        active = value;
    }

    public void SetLabelOwned(System.String value)
    {
        label = value;
    }

    public bool GetReadyOwned()
    {
        return ready;
    }

    public string GetObjectNameOwned()
    {
        return objectName;
    }

    /// <summary>
    /// Property form of the null check on Instance. It follows the same Unity equality rule as the
    /// Has* methods.
    /// </summary>
    public bool HasInstance
    {
        get
        {
            if(Instance!=null){
                return true;
            }else{
                return false;
            }

        }
    }

    public UnityEngine.GameObject GetDisplayHandle()
    {
        return instance;
    }

    public string GetNameOwned()
    {
        return objectName;
    }

    public bool GetActiveOwned()
    {
        return active;
    }

    public void SetTypeOwned(System.Type value)
    {
        componentType = value;
    }

    public void SetNameStatic(System.String value)
    {
        objectName = value;
    }

    public void SetLabelStatic(System.String value)
    {
        label = value;
    }

    public bool HasDisplayInstance()
    {
        if(GetDisplayInstance()!=null){
            return true;
        }else{
            return false;
        }

    }

    public void SetReadyStatic(System.Boolean value)
    {
        ready = value;
    }

    public bool HasInstanceAlt()
    {
        if(GetPrimaryInstance()!=null){
            return true;
        }else{
            return false;
        }

    }

    /// <summary>
    /// Creates the object named from objectName by assigning the Instance property, then adds the
    /// componentType component to it.
    /// </summary>
    public void EnsureInstanceLabel()
    {
        if(GetPrimaryInstance()!=null){
            return;
        }

        Instance = new UnityEngine.GameObject(GetNameText());
        
        GetPrimaryInstance().AddComponent(GetTypeForLabel());
    }

    public UnityEngine.GameObject GetPrimaryInstance()
    {
        return instance;
    }

    public void SetPrimaryInstance(UnityEngine.GameObject value)
    {
        instance = value;
    }

    public void DestroyPrimaryInstance()
    {
        if(GetOwnedDisplayInstance()!=null){
            UnityEngine.Object.Destroy(GetPrimaryHandle());
            AssignInstance(null);
        }
    }

    public System.Type GetTypeOwnedAlt()
    {
        return componentType;
    }

    public string GetNameSpawned()
    {
        return objectName;
    }

    /// <summary>
    /// Tests, destroys and clears through three different names for the one instance field.
    /// </summary>
    public void DestroyOwnedInstance()
    {
        if(GetPrimaryHandle()!=null){
            UnityEngine.Object.Destroy(GetOwnedDisplayInstance());
            SetPrimaryInstance(null);
        }
    }

    /// <summary>
    /// The setter does not destroy a previous object. Overwriting a live instance here leaves that
    /// GameObject in the scene with no holder reference to it.
    /// </summary>
    public UnityEngine.GameObject Instance
    {
        get
        {
            return instance;
        }
        set {
        	instance = value;
        }
    }


    /// <summary>
    /// Example: after EnsureDefaultAttached built "Crate", this destroys it and sets Instance to
    /// null. HasInstance then reads false, and the next Ensure call builds a second "Crate" with a
    /// new component.
    /// </summary>
    public void ReleaseInstance()
    {
        if(Instance!=null){
            UnityEngine.Object.Destroy(Instance);
            Instance=null;
        }

    }

    public void SetNameCached(System.String value)
    {
        objectName = value;
    }

    public void SetNameSpare(System.String value)
    {
        objectName = value;
    }

    public void SetInstanceSpare(UnityEngine.GameObject value)
    {
        instance = value;
    }

    public System.String GetNameSpare()
    {
        return objectName;
    }

    public System.Type GetTypeSpare()
    {
        return componentType;
    }

    public string GetLabelSpare()
    {
        return label;
    }

    public bool GetReadySpare()
    {
        return ready;
    }

    public bool GetActiveSpare()
    {
        return active;
    }

    public bool HasSpareInstance()
    {
        if(GetCachedInstance()!=null){
            return true;
        }else{
            return false;
        }

    }

    public string GetLabelCached()
    {
        return label;
    }

    /// <summary>
    /// Skips creation when GetStoredInstance is non-null; otherwise names the object from
    /// ObjectName and adds the type from GetTypeStored.
    /// </summary>
    public void EnsureSpareInstance()
    {
        if(GetStoredInstance()!=null){
            return;
        }

        SetInstance(new UnityEngine.GameObject(ObjectName));
        
        GetSpawnedInstance().AddComponent(GetTypeStored());
    }

    public bool GetActiveCached()
    {
        return active;
    }

    public void SetTypeCached(System.Type value)
    {
        componentType = value;
    }

    public UnityEngine.GameObject GetInstanceCached()
    {
        return instance;
    }

    public void SetReadyCached(System.Boolean value)
    {
        ready = value;
    }

    public System.Type ComponentType
    {
        get
        {
            return componentType;
        }
        set {
        	componentType = value;
        }
    }


    public bool HasLiveInstance()
    {
        if(GetOwnedInstance()!=null){
            return true;
        }else{
            return false;
        }

    }

    /// <summary>
    /// Same sequence as the other Ensure methods, using GetNameText for the name and
    /// GetTypeForLabel for the type. Both read objectName and componentType.
    /// </summary>
    public void EnsureLiveInstance()
    {
        if(GetStoredInstance()!=null){
            return;
        }

        SetInstance(new UnityEngine.GameObject(GetNameText()));
        
        GetInstanceCached().AddComponent(GetTypeForLabel());
    }

    /// <summary>
    /// The plainest form of the create-if-null sequence. The instance must be assigned before
    /// AddComponent, because the component is added through the Instance property.
    /// </summary>
    public void EnsureDefaultAttached()
    {
        if(Instance!=null){
            return;
        }

        Instance = new UnityEngine.GameObject(ObjectName);
        
        Instance.AddComponent(ComponentType);
    }

    public void SetKeyCached(System.String value)
    {
        key = value;
    }

    public bool HasLiveHandle()
    {
        if(GetOwnedInstance()!=null){
            return true;
        }else{
            return false;
        }

    }

    public void SetInstanceCached(UnityEngine.GameObject value)
    {
        instance = value;
    }

    public void SetReadyLive(System.Boolean value)
    {
        ready = value;
    }

    public System.String GetObjectNameCached()
    {
        return objectName;
    }

    public bool GetReadyCached()
    {
        return ready;
    }

    public System.String GetKeyCached()
    {
        return key;
    }

    public bool GetReadyLive()
    {
        return ready;
    }

    /// <summary>
    /// Stores the new object through SetInstanceCached and adds the component through
    /// GetOwnedDisplayInstance, both the same field.
    /// </summary>
    public void EnsureLabelInstance()
    {
        if(GetStoredInstance()!=null){
            return;
        }

        SetInstanceCached(new UnityEngine.GameObject(GetNameOwned()));
        
        GetOwnedDisplayInstance().AddComponent(GetTypeOwnedAlt());
    }

    public bool HasPrimaryAlt()
    {
        if(GetPrimaryInstance()!=null){
            return true;
        }else{
            return false;
        }

    }

    public System.String GetObjectNameLive()
    {
        return objectName;
    }

    public UnityEngine.GameObject GetPrimaryHandle()
    {
        return instance;
    }

    public void SetReadyPrimary(System.Boolean value)
    {
        ready = value;
    }

    /// <summary>
    /// Destroys and clears only when an instance is present, so calling it with no instance does
    /// nothing.
    /// </summary>
    public void ReleasePrimaryInstance()
    {
        if(GetPrimaryInstance()!=null){
            UnityEngine.Object.Destroy(GetCurrentInstance());
            SetPrimaryInstance(null);
        }
    }

    public bool HasSpawnedInstance()
    {
        if(GetSpawnedInstance()!=null){
            return true;
        }else{
            return false;
        }

    }

    public void SetKeyPrimary(System.String value)
    {
        key = value;
    }

    public bool HasOwnedDisplay()
    {
        if(GetOwnedDisplayInstance()!=null){
            return true;
        }else{
            return false;
        }

    }

    public bool GetReadyPrimary()
    {
        return ready;
    }

    public System.String GetKeyPrimary()
    {
        return key;
    }

    public UnityEngine.GameObject GetOwnedDisplayInstance()
    {
        return instance;
    }

    public void SetTypePrimary(System.Type value)
    {
        componentType = value;
    }

    public string GetLabelPrimary()
    {
        return label;
    }

    public void SetReadyDisplay(System.Boolean value)
    {
        ready = value;
    }

    public void SetTypeDisplay(System.Type value)
    {
        componentType = value;
    }

    public bool HasCachedInstance()
    {
        if(GetInstanceCached()!=null){
            return true;
        }else{
            return false;
        }

    }

    /// <summary>
    /// Same deferred-destroy-then-clear order as ReleaseInstance, written through the display-named
    /// aliases.
    /// </summary>
    public void ReleaseDisplayInstance()
    {
        if(GetDisplayHandle()!=null){
            UnityEngine.Object.Destroy(GetDisplayInstance());
            AssignInstanceAlt(null);
        }
    }

    /// <summary>
    /// Assigns the new GameObject to Instance and reads it back through GetInstance to add the
    /// componentType component. An existing instance makes the whole call a no-op.
    /// </summary>
    public void EnsureCachedInstance()
    {
        if(GetOwnedInstance()!=null){
            return;
        }

        Instance = new UnityEngine.GameObject(GetNameOwned());
        
        GetInstance().AddComponent(GetTypeOwnedAlt());
    }

    public UnityEngine.GameObject GetSpawnedInstance()
    {
        return instance;
    }

    public UnityEngine.GameObject GetCurrentInstance()
    {
        return instance;
    }

    public string GetKeyCurrent()
    {
        return key;
    }

    /// <summary>
    /// EnsureInstanceWithName uses this as its existence check; like every other getter here it
    /// returns the shared instance field.
    /// </summary>
    public UnityEngine.GameObject GetPrimaryStored()
    {
        return instance;
    }

}
