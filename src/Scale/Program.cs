
namespace Scale
{
	static class Program
	{
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		static void Main(string[] args)
		{
			// Disposing the game on exit releases its graphics and content resources.
			using (GameScale game = new GameScale())
			{
				game.Run();
			}   
		}
	}
}
