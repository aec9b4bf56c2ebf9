/*
 * Repository for CustomerArea entities that adds a lookup through the ParameterCustomerAreas link
 * rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalraVia.Data.Repositories;
using GalraVia.Entities;
using LanriRen.QUALARO.Data;
using LanriRen.QUALARO.Data.EntityFrameworkCore;

namespace GalraVia.Data.EntityFrameworkCore.Repositories
{
    public class CustomerAreaRepository : EntityRepository<CustomerArea, long>, ICustomerAreaRepository
    {
        #region Constructors

        public CustomerAreaRepository(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {
        }

        #endregion Constructors

        #region Methods

        public List<CustomerArea> GetByParameterIds(List<long> parameterIds)
        {
            // An area qualifies if any of its link rows names a listed parameter id; each area
            // appears once however many of its links match, and an empty id list returns an empty
            // list.
            return CurrentSession.Set<CustomerArea>()
                .Where(x =>
                       x.ParameterCustomerAreas.Any(y => parameterIds.Contains(y.ParameterId))
                ).ToList();
        }

        #endregion Methods
    }
}
