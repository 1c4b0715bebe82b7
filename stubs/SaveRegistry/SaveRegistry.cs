// Stand-in for \FFSDISK\Program Files\SaveRegistry.exe, the unit's program that flushes the registry to flash.
// Mono's registry keeps itself in files, so there is nothing to flush: it only exits.
class SaveRegistryProgram {
	static void Main() {
	}
}
