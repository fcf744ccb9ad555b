/** A service that loads its data on demand; InitializationBehaviour.GetService can wait until it is initialized.
 */
public interface IInitializable
{
	bool IsInitialized();

	void Initialize();
}
