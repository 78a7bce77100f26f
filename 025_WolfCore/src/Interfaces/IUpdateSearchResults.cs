/*
 * A view that receives a new list of place autocomplete predictions to show.
 */
using System.Collections.Generic;
using static fenreVio.Api.Google.PlaceAutoComplete;

namespace Wolf.Core.Interfaces
{
	public interface IUpdateSearchResults
	{
		void UpdateSearchResults(List<fenreVio.Api.Google.PlaceAutoComplete.Prediction> results);
    }
}
