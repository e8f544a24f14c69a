/* Stand-in for the native side of an engine library (peldenor.dll, admindll.dll) under Mono:
 * exports the engine's entry points and forwards each call, arguments untouched, to the managed
 * stand-in assembly beside this library, whose StandIn.Exports.Resolve(name) gives the function.
 * Built with -DEXPORTS="<list>" (one X(name) per entry point) and -DMANAGED="<assembly file>". */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

static void not_loaded(void)
{
    fprintf(stderr, "%s stand-in: the managed engine could not be loaded\n", MANAGED);
    abort();
}

#define X(name) __attribute__((visibility("hidden"))) void *slot_##name = (void *)not_loaded;
#include EXPORTS
#undef X

#if defined(__aarch64__)
#define X(name) __asm__(".pushsection .text\n.globl " #name "\n.type " #name ",%function\n" #name ":\n" \
    " adrp x16, slot_" #name "\n ldr x16, [x16, :lo12:slot_" #name "]\n br x16\n.popsection\n");
#elif defined(__x86_64__)
#define X(name) __asm__(".pushsection .text\n.globl " #name "\n.type " #name ",@function\n" #name ":\n" \
    " jmp *slot_" #name "(%rip)\n.popsection\n");
#else
#error "unsupported architecture"
#endif
#include EXPORTS
#undef X

#define X(name) { #name, &slot_##name },
static struct { const char *name; void **slot; } entries[] = {
#include EXPORTS
};
#undef X

typedef void *(*ptr_fn)();

static void *mono(const char *symbol)
{
    void *fn = dlsym(RTLD_DEFAULT, symbol);
    if (!fn)
        fprintf(stderr, "%s stand-in: %s not found in this process\n", MANAGED, symbol);
    return fn;
}

__attribute__((constructor)) static void load_managed_engine(void)
{
    Dl_info self;
    char path[4096];
    if (!dladdr((void *)load_managed_engine, &self) || strlen(self.dli_fname) + strlen(MANAGED) + 2 > sizeof path)
        return;
    strcpy(path, self.dli_fname);
    char *slash = strrchr(path, '/');
    strcpy(slash ? slash + 1 : path, MANAGED);

    ptr_fn get_root_domain = (ptr_fn)mono("mono_get_root_domain"), get_domain = (ptr_fn)mono("mono_domain_get"),
           assembly_open = (ptr_fn)mono("mono_domain_assembly_open"), get_image = (ptr_fn)mono("mono_assembly_get_image"),
           class_from_name = (ptr_fn)mono("mono_class_from_name"), get_method = (ptr_fn)mono("mono_class_get_method_from_name"),
           invoke = (ptr_fn)mono("mono_runtime_invoke"), string_new = (ptr_fn)mono("mono_string_new"),
           unbox = (ptr_fn)mono("mono_object_unbox");
    if (!get_root_domain || !get_domain || !assembly_open || !get_image || !class_from_name || !get_method ||
        !invoke || !string_new || !unbox)
        return;

    /* The library is loaded by the first call into it, so that caller's application domain gets the engine. */
    void *domain = get_domain() ? get_domain() : get_root_domain();
    void *assembly = assembly_open(domain, path);
    void *klass = assembly ? class_from_name(get_image(assembly), "StandIn", "Exports") : NULL;
    void *resolve = klass ? get_method(klass, "Resolve", 1) : NULL;
    if (!resolve)
    {
        fprintf(stderr, "%s stand-in: StandIn.Exports.Resolve not found in %s\n", MANAGED, path);
        return;
    }
    for (size_t i = 0; i < sizeof entries / sizeof entries[0]; i++)
    {
        void *args[1] = { string_new(domain, entries[i].name) };
        void *exception = NULL;
        void *boxed = invoke(resolve, NULL, args, &exception);
        void *fn = (!exception && boxed) ? *(void **)unbox(boxed) : NULL;
        if (fn)
            *entries[i].slot = fn;
        else
            fprintf(stderr, "%s stand-in: no managed entry point %s\n", MANAGED, entries[i].name);
    }
}
