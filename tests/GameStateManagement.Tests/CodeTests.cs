/*
 * Tests the code maker and the name-entry widget without a running game. A code made by CreaCodice
 * from a time, a name and a level is read back by Decodifica only under the same name. TestIn
 * builds a name one letter at a time under a cursor that wraps.
 */
using Xunit;

namespace GameStateManagement.Tests
{
    public class CodeTests
    {
        [Fact]
        public void CodeDecodesTheTimeAndLevelItWasMadeFrom()
        {
            Code code = new Code();
            string time = "1:15:432", name = "DARIO", made = "";
            code.CreaCodice(ref time, ref name, 7, ref made);
            Assert.Equal(16, made.Length);

            string back = "";
            int level = -1;
            Assert.True(code.Decodifica(ref back, ref level, ref name, 0, ref made));
            Assert.Equal(7, level);
            // The time comes back as exactly this digit string, not in the colon form it was made
            // from.
            Assert.Equal("17150432", back);
        }

        [Fact]
        public void ACodeMadeForAnotherNameIsRefused()
        {
            Code code = new Code();
            string time = "1:15:432", name = "DARIO", other = "MARIO", made = "", back = "";
            int level = 0;
            code.CreaCodice(ref time, ref name, 7, ref made);
            Assert.False(code.Decodifica(ref back, ref level, ref other, 0, ref made));
            Assert.NotEqual("17150432", back);
        }

        [Fact]
        public void TestInCyclesLettersAndMovesTheCursorWithWrap()
        {
            TestIn input = new TestIn(null, 3);
            input.Dw();
            input.Destra();
            input.Up(); input.Up();
            // From the second slot, two lefts wrap round to the third, so the last Up lands in the
            // final character.
            input.Sinistra(); input.Sinistra();
            input.Up();
            string name = "";
            input.GetTest(ref name);
            Assert.Equal("9BA", name);
        }
    }
}
