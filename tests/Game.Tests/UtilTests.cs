/*
 * Checks utility helpers through small cases. CustomEnum numbering and its SIZE member, subclass
 * scans that must not depend on the order of earlier queries, and method lookup that has to tell
 * overloads apart by the generic argument of a parameter.
 */
using System.Collections.Generic;
using System.Linq;
using Loading;
using Util;
using Xunit;

namespace Game.Tests {
	/// <summary>
	/// Two members, numbered in the order they are declared: ONE is 0 and TWO is 1.
	/// </summary>
	public sealed class TestSized : CustomEnum<TestSized> {
		public static readonly TestSized ONE = new TestSized("ONE"), TWO = new TestSized("TWO");
		private TestSized(string name) : base(name) { }
	}

	public class UtilTests {
		[Fact]
		public void CustomEnumSizeCountsTheMembersWhenItIsReadFirst() {
			// SIZE is read before any member, so both members must already be counted when it is
			// first read.
			Assert.Equal(2, TestSized.SIZE.val_);
			Assert.Equal(1, TestSized.TWO.val_);
		}

		[Fact]
		public void SubclassScansGiveEachSubclassOnceWhateverTheOrderOfQueries() {
			int count = ReflectionUtil.GetSubclasses(typeof(LoadableParam<int>)).Count;
			// LoadableInt has no subclasses, and querying it between the two base-type scans must
			// not change the second count.
			Assert.Empty(ReflectionUtil.GetSubclasses(typeof(LoadableInt)));
			Assert.Equal(count, ReflectionUtil.GetSubclasses(typeof(LoadableParam<int>)).Count);
			Assert.Equal(1, ReflectionUtil.GetSubclasses(typeof(LoadableParam<int>)).Count(t => t == typeof(LoadableInt)));
			// The queried interface is never returned as its own subclass, and asking a second
			// time gives the same answer.
			Assert.DoesNotContain(typeof(System.ICloneable), ReflectionUtil.GetSubclasses(typeof(System.ICloneable)));
			Assert.DoesNotContain(typeof(System.ICloneable), ReflectionUtil.GetSubclasses(typeof(System.ICloneable)));
		}

		[Fact]
		public void MethodLookupsTellApartTheGenericArgumentsOfTheirTypes() {
			System.Type sums = typeof(Enumerable);
			// Sum has overloads with the same name, so the lookup must choose by the element type
			// of IEnumerable; the return type shows which overload was found.
			Assert.Equal(typeof(int), sums.GetAnyMethod("Sum", typeof(IEnumerable<int>)).ReturnType);
			Assert.Equal(typeof(long), sums.GetAnyMethod("Sum", typeof(IEnumerable<long>)).ReturnType);
		}
	}
}
