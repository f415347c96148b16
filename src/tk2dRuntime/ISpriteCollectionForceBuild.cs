namespace tk2dRuntime
{
	/// <summary>
	/// If the script is attached to a component that extend
	/// <see cref="tk2dBaseSprite"/>, you need also to implement the interface
	/// <see cref="ISpriteCollectionEditor"/>
	/// </summary>
	public interface ISpriteCollectionForceBuild
	{
		/// <summary>
		/// Returns whether this object depends on the given collection, so ForceBuild runs only for
		/// users of a rebuilt collection.
		/// </summary>
		bool UsesSpriteCollection (tk2dSpriteCollectionData spriteCollection);
		void ForceBuild();
	}
}
