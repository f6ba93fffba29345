namespace DevExpress.XtraScheduler.Internal {
}
