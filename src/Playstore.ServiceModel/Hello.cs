/*
 * Request at /hello, with Name optionally in the path, answered by a HelloResponse holding one
 * Result string.
 */
using ServiceStack;

namespace Playstore.ServiceModel
{
	[Route("/hello")]
	[Route("/hello/{Name}")]
	public class Hello : IReturn<HelloResponse>
	{
		public virtual string Name { get; set; }
	}

	public class HelloResponse
	{
		public virtual string Result { get; set; }
	}
}
