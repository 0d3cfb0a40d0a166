namespace ElmeNex
{
	// What a platform's native messaging bridge offers.
	public interface INativeMessageAppBinding
	{
		bool IsAvailable();
		void GameReady();
		void Send(string messageJson);
	}
}
