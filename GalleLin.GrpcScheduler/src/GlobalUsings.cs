// The gRPC adapters (file-scoped namespace files) call GetService<T>/GetRequiredService<T> and
// ToJson without naming their namespaces.
global using Microsoft.Extensions.DependencyInjection;
global using GalleLin.Common;
