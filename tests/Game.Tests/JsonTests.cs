/*
 * Checks that Json.Parse keeps escaped quotes and newlines inside strings and writes the tree back
 * to exactly the text it read, including a negative number, true, null, an empty array and an
 * empty object. It also checks that Json.IterativeParse builds the same tree over several
 * enumerator steps.
 */
using System.Collections;
using Util;
using Xunit;

namespace Game.Tests {
	public class JsonTests {
		private const string DOC = "{\"L\":[{\"T\":\"Loading.LoadableString\",\"V\":{\"N\":\"Say \\\"hi\\\"\",\"P\":\"a\\nb\"}}],"
			+ "\"n\":-1.25,\"b\":true,\"z\":null,\"e\":[],\"o\":{}}";

		[Fact]
		public void ParsedDocumentWritesBackAsItWasRead() {
			JsonNode node = Json.Parse(DOC);
			Assert.Equal("Say \"hi\"", (string)node["L"][0]["V"]["N"]);
			Assert.Equal("a\nb", (string)node["L"][0]["V"]["P"]);
			Assert.Equal(DOC, node.ToString());
			node.free();
		}

		[Fact]
		public void IterativeParseGivesTheSameTreeOverSeveralSteps() {
			string doc = "[" + string.Join(",", System.Linq.Enumerable.Repeat(DOC, 50)) + "]";
			Reference<JsonNode> result = Reference<JsonNode>.Create();
			IEnumerator steps = Json.IterativeParse(doc, result);
			int count = 0;
			while (steps.MoveNext()) {
				// The result stays null on every step and is only set once MoveNext returns false;
				// 50 copies of DOC make the input long enough to need more than one step.
				Assert.Null(result.value_);
				++count;
			}
			Assert.True(count > 1);
			Assert.Equal(doc, result.value_.ToString());
		}
	}
}
