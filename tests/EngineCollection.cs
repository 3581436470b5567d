// The engine's state is one: tests that load a scene or make objects run one at a time.
[Xunit.CollectionDefinition("Engine", DisableParallelization = true)]
public class EngineCollection { }
