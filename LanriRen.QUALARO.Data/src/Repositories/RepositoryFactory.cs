/*
 * Maps repository interface types to implementation types and creates repositories by reflection.
 * Register must be called for an interface before either Create overload can build it, and
 * registering the same interface again replaces the earlier implementation. Create finds a public
 * constructor matching the supplied arguments and invokes it: one taking only the unit of work, or
 * one taking the unit of work and a ChangeTrackedDirection.
 */
using System;
using System.Collections.Generic;
using LanriRen.QUALARO.Data.Enum;

namespace LanriRen.QUALARO.Data.Repositories
{
    public class RepositoryFactory:IRepositoryFactory
    {
        private readonly IDictionary<Type, Type> _repositoryDict =
            new Dictionary<Type, Type>();

        public void Register(Type interfaceType, Type implementationType)
        {
            // The last registration for an interface wins; a duplicate overwrites the entry
            // instead of throwing.
            if(!_repositoryDict.ContainsKey(interfaceType))
                _repositoryDict.Add(interfaceType,implementationType);
            else
            {
                _repositoryDict[interfaceType] = implementationType;
            }
        }

        public virtual T Create<T>(IUnitOfWork unitOfWork)
        {
            if (unitOfWork == null)
                throw new ArgumentNullException("unitOfWork");

            var interfaceType = typeof (T);

            // An unregistered interface fails here with a KeyNotFoundException that names the
            // type.
            if(!_repositoryDict.ContainsKey(interfaceType))
                throw new KeyNotFoundException(string.Format("Repository '{0}' not found. Please call 'Register' to register your Interface/Implementation pair for the repository"
                    ,interfaceType));

            // The implementation needs a public constructor whose single parameter takes an
            // IUnitOfWork; a type that has only the two-argument constructor cannot be built by
            // this overload.
            var constructor = _repositoryDict[interfaceType].GetConstructor(new Type[] { typeof(IUnitOfWork) });

            if (constructor != null)
                return (T)constructor.Invoke(new object[] { unitOfWork });

            // A missing constructor is reported with NotImplementedException rather than a null
            // result.
            throw new NotImplementedException(
                string.Format("Constructor for repository '{0}' not found. "
                ,interfaceType));
        }

        public T Create<T>(IUnitOfWork unitOfWork, ChangeTrackedDirection direction)
        {
            if (unitOfWork == null)
                throw new ArgumentNullException("unitOfWork");

            var interfaceType = typeof(T);

            if (!_repositoryDict.ContainsKey(interfaceType))
                throw new KeyNotFoundException(string.Format("Repository '{0}' not found. Please call 'Register' to register your Interface/Implementation pair for the repository"
                    , interfaceType));

            // Same lookup, but the constructor must take the unit of work followed by the
            // direction, in that order.
            var constructor = _repositoryDict[interfaceType]
                .GetConstructor(new Type[] {typeof(IUnitOfWork), typeof(ChangeTrackedDirection)});

            if (constructor != null)
                return (T) constructor.Invoke(new object[] {unitOfWork, direction});

            throw new NotImplementedException(
                string.Format("Constructor for repository '{0}' not found. "
                    , interfaceType));
        }
    }
}
