namespace JalmeTro.Mail.MIME {
	/// <summary>
	/// Specifies a client callback delegate to be implementated for traversing
	/// MIME entity hierarchies.
	/// </summary>
	public delegate void EntityVisitor(Entity entity);
}
