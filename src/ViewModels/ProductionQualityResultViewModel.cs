/*
 * Backs a quality-results screen with two lists, a summary and its details, both fetched for a
 * date range from the injected service. The loaded command sets a default window ending today and
 * fills both lists. The search command refetches both lists for whatever dates the view has bound.
 * Each fetch replaces a whole collection, so SetProperty raises change notification and bound
 * views rebind.
 */
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.Core.Production.Models;
using System;
using System.Collections.ObjectModel;
using System.Windows;


namespace BELTATRO.Module.Production.ViewModels
{
    public class ProductionQualityResultViewModel : Prism.Mvvm.BindableBase
    {
        private IProductionQualityCheckResultService _productionQualityCheckResultService;
        private DateTime _fromDate;
        private DateTime _toDate;
        protected string _title;
        private ObservableCollection<ProductionQualityResult> _productionQualityResultList;
        private ObservableCollection<ProductionQualityResultDetails> _productionQualityResultDetailsList;
        public Prism.Commands.DelegateCommand LoadedCommand { get; private set; }
        public Prism.Commands.DelegateCommand SearchCommand { get; private set; }
        public DateTime FromDate 
        {
            get { return _fromDate; }
            set { SetProperty(ref _fromDate, value); }
        }
        public DateTime ToDate
        {
            get { return _toDate; }
            set { SetProperty(ref _toDate, value); }
        }
        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }
        public ObservableCollection<ProductionQualityResult> ProductionQualityResultList
        {
            get { return _productionQualityResultList; }
            set { SetProperty(ref _productionQualityResultList, value); }
        }
        public ObservableCollection< ProductionQualityResultDetails> ProductionQualityResultDetailsList
        {
            get { return _productionQualityResultDetailsList; }
            set { SetProperty(ref _productionQualityResultDetailsList, value); }
        }
        public ProductionQualityResultViewModel(IProductionQualityCheckResultService productionQualityCheckResultService)
        {
            _productionQualityCheckResultService = productionQualityCheckResultService;
            // Both commands are built without a can-execute predicate, so they can always run.
            LoadedCommand = new Prism.Commands.DelegateCommand(OnLoad);
            SearchCommand = new Prism.Commands.DelegateCommand(OnSearch);

            // Reads the title from application resources, so it needs a running WPF
            // Application.Current at construction.
            Title = (string)Application.Current.Resources["Title.ProductionQualityResult"];
        }
        private void OnLoad()
        {
            // .Date strips the time of day, so both bounds sit at midnight.
            ToDate = DateTime.Now.Date;
            // For today as day N, FromDate becomes day N-6, covering the last seven calendar days.
            FromDate = ToDate.AddDays(-6);
            // The summary list and the detail list are fetched separately with the same bounds.
            ProductionQualityResultList = _productionQualityCheckResultService.GetProductionQualityResultByDates(FromDate, ToDate);
            ProductionQualityResultDetailsList = _productionQualityCheckResultService.GetProductionQualityResultDetailsByDates(FromDate, ToDate);
        }

        private void OnSearch()
        {
            // Keeps the user's FromDate and ToDate as bound, unlike OnLoad, which resets them.
            ProductionQualityResultList = _productionQualityCheckResultService.GetProductionQualityResultByDates(FromDate, ToDate);
            ProductionQualityResultDetailsList = _productionQualityCheckResultService.GetProductionQualityResultDetailsByDates(FromDate, ToDate);
        }
    }
}
