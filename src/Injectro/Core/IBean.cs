namespace Brarorix.Injectro.Core {
	/// <summary>
	/// Marks a component that the context manages: it is registered under its bean types and its [Inject] fields are filled.
	/// </summary>
	public interface IBean {
	}
}
