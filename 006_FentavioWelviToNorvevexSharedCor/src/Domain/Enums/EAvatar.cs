namespace Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums
{
	/// <summary>
	///     The Icon/Avatar type
	/// </summary>
	/// <remarks>If you change enum types please check <see cref="IImageAsset" /> imageProducts</remarks>
    public enum EAvatar
    {
        /// <summary>
        /// The names map to image assets, so renaming or reordering them affects how avatars are
        /// looked up.
        /// </summary>
        Male1,
        Male2,
        Male3,
        Male4,
        Male5,
        Male6,
        Male7,
        Male8,
        Male9,
        Male10,
        Male11,
        Male12,
        Female1,
        Female2,
        Female3,
        Female4,
        Female5,
        Female6,
        Female7,
        Female8,
        Female9,
        Female10,
        Female11,
        Female12,
		/// <summary>
		/// Group comes after all the personal avatars.
		/// </summary>
		Group
    }
}
