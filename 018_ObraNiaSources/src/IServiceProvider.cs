/*
 * Class-constrained generic service lookup that IStream inherits; inside ObraNia.Sources this name
 * is found before System.IServiceProvider.
 */
using System;

namespace ObraNia.Sources
{
    public interface IServiceProvider
    {
        T GetService<T>() where T : class;
    }
}
