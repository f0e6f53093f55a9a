namespace RensaVex.Modules.HysysBrowser
{
    /// <summary>
    /// Controls how child-node classes are matched when building the tree.
    /// </summary>
    /// <remarks>
    /// Originally, the browser would always look down into a browser node in the underlying unit operation
    /// and find all of the browser nodes the node was supposed to have. However, this runs into problems
    /// with adsorption columns, which share the same object type, but are supposed to present different
    /// browser nodes. Adsorption columns now require that browser node children be returned with specific
    /// object types and not the underlying type.
    /// </remarks>
    public enum BrowserChildNodeMatchMethod
    {
        /// <summary>
        /// Any child browser node type is associated with its underlying object type. If the object type
        /// matches the child's registered type, we use the default.
        /// </summary>
        Always,

        /// <summary>
        /// The object type must be registered for per-CxsChild browser-node creation. If the object type isn't
        /// registered, we fall back to default behavior of using the object type to dictate the child browser
        /// node type that'll be created.
        /// </summary>
        PerCxsChild,

        /// <summary>
        /// The object type must be registered for per-CxsChild browser-node creation, but we also support
        /// per-CxsChildId support. Like enterprise and its switching structure, it's not dependent on just
        /// the object's type, but also its name. If the object's name isn't found, we check for its type's match;
        /// if those fail, then we fall-back to default behavior of using the object type to dictate the child
        /// browser node type that'll be created.
        /// </summary>
        PerCxsChildByName,

        /// <summary>
        /// The object type must be registered for per-object type CxsChild browser-node creation. If its known,
        /// then we create the specified browser-node type as the child browser node. If the object type isn't
        /// found in the supplied list of possible child browser-node types we fall-back to default behavior of
        /// using the object type to dictate the child browser node type that'll be created.
        /// </summary>
        PerCxsChildByType
    }
}
