/*
 * Wraps a list of Category records, created empty so it is not null on a new instance.
 */
using System.Collections.Generic;

namespace Playstore.ServiceModel.Types
{
	public class CategoriesResponse
	{
		public CategoriesResponse()
		{
			Categories = new List<Category>();
		}

		public virtual List<Category> Categories { get; set; }
	}
}
