using System;
using Xunit;
public class Smoke { [Fact] public void Loads() { Assert.NotNull(Type.GetType("Technique.FourWireImpedance.FourWireImpedanceHandler, Technique.FourWireImpedance")); } }
