/*
 * Implements the production order result service interface with only a property-changed event and
 * an empty parameterless constructor.
 */
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Production.Interfaces;
using System.ComponentModel;

namespace BELTATRO.Module.Production.Services
{
    public class ProductionOrderResultService : IProductionOrderResultService, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public ProductionOrderResultService()
        {
        }
    }
}
